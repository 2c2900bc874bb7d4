/*
 * Stand-in for the WeChat shop server that the promoter-square page calls (the hosts of its Url,
 * ContactUrl, MobileUrl, ProductUrl and InviteUrl). It answers those endpoints on 127.0.0.1 from
 * data.json beside it and its own state for the run: the invitations made and the phone numbers
 * viewed, each against its daily limit. Every answer carries code (0 for success) and msg.
 * Start: WeiXinServer.exe [port]; the port defaults to that of the WeiXinServer setting.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace WeiXinServer
{
    public class Server
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly JObject data;
        /// <summary>
        /// The creators this shop has invited, whose answer is still awaited.
        /// </summary>
        private readonly HashSet<string> invited;
        private int mobileViews = 0;

        /// <summary>
        /// The invitations made in this run, as the page sent them.
        /// </summary>
        public List<JObject> Invitations { get; } = new List<JObject>();

        public Server(string dataFile)
        {
            this.data = JObject.Parse(File.ReadAllText(dataFile));
            this.invited = new HashSet<string>(this.Finders.Where(f => (bool)f["invited"]).Select(f => (string)f["finderUsername"]));
        }

        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : new Uri(ConfigurationManager.AppSettings["WeiXinServer"]).Port;
            new Server(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data.json")).Start(port);
            Console.WriteLine($"WeiXinServer listening on http://127.0.0.1:{port}/");
            Thread.Sleep(Timeout.Infinite);
        }

        public void Start(int port)
        {
            this.listener.Prefixes.Add($"http://127.0.0.1:{port}/");
            this.listener.Start();
            Task.Run(this.Listen);
        }

        public void Stop()
        {
            this.listener.Close();
        }

        private IEnumerable<JToken> Finders => this.data["finders"];

        private int InviteLeft => (int)this.data["inviteLimit"] - this.Invitations.Count;

        private async Task Listen()
        {
            while (this.listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await this.listener.GetContextAsync();
                }
                catch (Exception)
                {
                    return;
                }
                JObject answer;
                try
                {
                    answer = this.Answer(context.Request);
                }
                catch (Exception ex)
                {
                    answer = Error(ex.Message);
                }
                byte[] bytes = Encoding.UTF8.GetBytes(answer.ToString());
                context.Response.ContentType = "application/json; charset=utf-8";
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }

        private JObject Answer(HttpListenerRequest request)
        {
            string body = new StreamReader(request.InputStream, Encoding.UTF8).ReadToEnd();
            JObject req = body.Length > 0 ? JObject.Parse(body) : new JObject();
            lock (this)
            {
                switch (request.Url.AbsolutePath.Split('/').Last())
                {
                    case "getSquareTalentList":
                        return this.TalentList(req);
                    case "getPromotionInvitationLimit":
                        return Ok(new JObject() { ["limitCnt"] = this.InviteLeft });
                    case "getPromotionProductList":
                        return Ok(new JObject() { ["list"] = this.data["products"] });
                    case "inviteFinderPromotion":
                        return this.Invite(req);
                    case "getFinderContact":
                        return this.Contact(request.QueryString["finderUsername"]);
                    default:
                        return Error("接口不存在");
                }
            }
        }

        /// <summary>
        /// One page of the creators of the type and, where any are given, of one of the categories.
        /// </summary>
        private JObject TalentList(JObject req)
        {
            string[] categoryIds = req["condition"]?["categoryIds"]?.ToObject<string[]>() ?? new string[0];
            List<JToken> found = this.Finders.Where(f => f["types"].Values<int>().Contains((int)req["type"])
                && (categoryIds.Length == 0 || f["categories"].Values<string>().Intersect(categoryIds).Any())).ToList();
            int pageSize = (int)req["pageSize"];
            JArray list = new JArray(found.Skip((int)req["pageIndex"] * pageSize).Take(pageSize).Select(f =>
            {
                JObject finder = (JObject)f.DeepClone();
                foreach (string key in new[] { "types", "categories", "invited", "wechat", "mobile" })
                {
                    finder.Remove(key);
                }
                finder["addCompare"] = this.invited.Contains((string)f["finderUsername"]);
                return finder;
            }));
            return Ok(new JObject() { ["total"] = found.Count, ["list"] = list });
        }

        private JObject Invite(JObject req)
        {
            string username = (string)req["finderUsername"];
            if (!this.Finders.Any(f => (string)f["finderUsername"] == username))
            {
                return Error("达人不存在");
            }
            if (!(req["productIds"] is JArray products) || products.Count == 0)
            {
                return Error("请选择邀约商品");
            }
            if (string.IsNullOrEmpty((string)req["contactName"]))
            {
                return Error("请填写邀约联系方式");
            }
            if (this.invited.Contains(username))
            {
                return Error("达人还未处理您的请求，请勿重复邀约");
            }
            if (this.InviteLeft <= 0)
            {
                return Error("今日邀约次数已用完");
            }
            this.Invitations.Add(req);
            this.invited.Add(username);
            return Ok(new JObject());
        }

        private JObject Contact(string username)
        {
            JToken finder = this.Finders.FirstOrDefault(f => (string)f["finderUsername"] == username);
            if (finder == null || finder["mobile"] == null)
            {
                return Error("该达人未留联系方式");
            }
            if (this.mobileViews >= (int)this.data["mobileLimit"])
            {
                return Error("本日号码查看次数已用完");
            }
            this.mobileViews++;
            return Ok(new JObject() { ["wechat"] = finder["wechat"], ["mobile"] = finder["mobile"] });
        }

        private static JObject Ok(JObject answer)
        {
            answer["code"] = 0;
            answer["msg"] = "ok";
            return answer;
        }

        private static JObject Error(string msg)
        {
            return new JObject() { ["code"] = -1, ["msg"] = msg };
        }
    }
}
