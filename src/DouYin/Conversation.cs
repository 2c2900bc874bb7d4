/*
 * Holds the static state shared by the Conversation page: chat and media-service endpoint URLs,
 * flags and log strings that keep promotion, message and image sends going one at a time, paging
 * counters for the conversation list, the promotion and invitation-answer lists, and the state of
 * image uploads. Every field is static, so all instances of the page share one copy and a value
 * written by one send is seen by the next.
 */
using DouYin.Model;
using 抖帮手.Model.Shop.Message;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq.Expressions;
using System.Windows.Forms;
namespace Sunny.UI.Demo.DouYin
{
    public partial class Conversation : UIPage
    {
        #region 方法
        /// <summary>
        /// The chat endpoints here and below all carry PIGEON_BIZ_TYPE=5 in their query strings.
        /// </summary>
        private static readonly string ShopAccountUrl = "https://darenim.jinritemai.com/chat/api/sd/by/account?PIGEON_BIZ_TYPE=5";
        private static readonly string TokenUrl = "https://darenim.jinritemai.com/chat/api/backstage/conversation/get_link_info?PIGEON_BIZ_TYPE=5";

        /// <summary>
        /// Holds a token and a pigeon_sign, which are the values the ClientConnectUrl template
        /// takes in its first and sixth placeholders.
        /// </summary>
        private class ConversationToken
        {
            public string token { get; set; }
            public string pigeon_sign { get; set; }
        }

        /// <summary>
        /// Starts empty and is shared by every instance until some code assigns it.
        /// </summary>
        private static string Token = "";
        /// <summary>
        /// A format template with six placeholders filled in order: token, aid, fpid, device_id,
        /// access_key, pigeon_sign. It has no scheme prefix.
        /// </summary>
        private static string ClientConnectUrl = "ws.jinritemai.com/ws/v2?token={0}&aid={1}&fpid={2}&device_id={3}&access_key={4}&device_platform=web&version_code=10000&x-use-ppe=1&x-tt-env=prod&PIGEON_BIZ_TYPE=5&pigeon_source=web&pigeon_sign={5}";
        private static readonly string UserInfoUrl = "https://darenim.jinritemai.com/chat/api/backstage/getUserInfo?PIGEON_BIZ_TYPE=5";

        /// <summary>
        /// Ends with '?', so query parameters can be appended directly.
        /// </summary>
        private static readonly string AccountUrl = "https://buyin.jinritemai.com/connection/pc/im/account?";

        /// <summary>
        /// The single placeholder takes the account id.
        /// </summary>
        private static readonly string PigeonUrl = "https://darenim.jinritemai.com/chat/api/sd/by/account?account_type=10&account_id={0}&account_app_id=2631&PIGEON_BIZ_TYPE=5";
        private static readonly string ConversationUrl = "https://darenim.jinritemai.com/chat/api/sd/by/createGroupChat?PIGEON_BIZ_TYPE=5&PIGEON_BIZ_TYPE=5";

        /// <summary>
        /// 是否正在发送 串行化 串行发送 一个一个发
        /// </summary>
        private static bool isSend = false;
        /// <summary>
        /// 记录发送日志结果
        /// </summary>
        private static string SendLogResult = "";

        /// <summary>
        /// Public and static, so any code in the program can read or change it. It is a plain
        /// Dictionary, not a thread-safe one.
        /// </summary>
        public static Dictionary<string, DictionaryConversationModel> dics = new Dictionary<string, DictionaryConversationModel>();
        private static List<ConversationModel> AllExpertors = new List<ConversationModel>();
        private static List<ConversationModel> Expertors = new List<ConversationModel>();
        /// <summary>
        /// Page starts at 1 and PageSize is fixed at 200. Total, HasMore and TotalPage hold 0,
        /// false and 0 until a response sets them.
        /// </summary>
        private static int Page = 1;
        private static readonly int PageSize = 200;
        private static int Total = 0;
        private static bool HasMore = false;
        private static int TotalPage = 0;
        /// <summary>
        /// Ends with '?', so paging parameters can be appended directly.
        /// </summary>
        private static readonly string Url = "https://buyin.jinritemai.com/connection/pc/im/conversations?";

        /// <summary>
		/// 是否正在发送 SendPromotion
		/// </summary>
        private static bool isGoodsSend = false;
        /// <summary>
        /// 发送的商品列表
        /// </summary>
        public static List<NewPromotionModel> PromotionModels = new List<NewPromotionModel>();
        /// <summary>
        /// 邀约推品同步问答
        /// </summary>
        public static List<InvitePromotion> InvitePromotions = new List<InvitePromotion>();
        /// <summary>
		/// SendPromotion 发送日志结果
		/// </summary>
        private static string GoodsLogResult = "";
        #endregion

        #region 图片上传

        private static 抖帮手.Model.Images.ImageConfig imageConfig = new 抖帮手.Model.Images.ImageConfig();

        /// <summary>
        /// FileName, FileCrc32 and commitUpload hold the state of one upload. The ...Two fields
        /// below are a second, separate set, so two files can be tracked at once.
        /// </summary>
        private static string FileName = "";
        private static string FileCrc32 = "";
        private static 抖帮手.Model.Images.CommitUploadInnerModel commitUpload = new 抖帮手.Model.Images.CommitUploadInnerModel();

        private static string FileNameTwo = "";
        private static string FileCrc32Two = "";
        private static 抖帮手.Model.Images.CommitUploadInnerModel commitUploadTwo = new 抖帮手.Model.Images.CommitUploadInnerModel();
        private static readonly string getAwemeUploadImageConfigUrl = "https://darenim.jinritemai.com/chat/api/backstage/getAwemeUploadImageConfig?PIGEON_BIZ_TYPE=5";
        /// <summary>
        /// The placeholders take the file size first, then the s value.
        /// </summary>
        private static readonly string ApplyUploadInnerUrl = "https://vod.bytedanceapi.com/?Action=ApplyUploadInner&Version=2020-11-19&SpaceName=zhenzhen&FileType=image&IsInner=1&FileSize={0}&s={1}";
        private static readonly string CommitUploadInnerUrl = "https://vod.bytedanceapi.com/?Action=CommitUploadInner&Version=2020-11-19&SpaceName=zhenzhen";
        #endregion

        #region 二次修改

        /// <summary>
		/// 是否正在发送 SendImage
		/// </summary>
        private static bool isSendImage = false;
        /// <summary>
		/// 记录发送日志结果
		/// </summary>
        private static string SendImageLogResult = "";
        #endregion
    }
}
