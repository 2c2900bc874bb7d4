/*
 * Holds the shared state for the promoter-square page: a fixed category list, cached result sets
 * keyed by string, paging counters, and the endpoints, stop flags and log text used for inviting
 * promoters, reading contact counts and fetching WeChat IDs and phone numbers. Every field is
 * static, so all instances of the page read and change the same lists, counters and flags, and the
 * values outlive any one page.
 */
#pragma warning disable CS8602

using Newtonsoft.Json;
using Sunny.UI;
using System.Collections.Generic;
using System.Windows.Forms;
using 启动程序.Model.WeiXin;

namespace Sunny.UI.Demo.WeiXin
{
    public partial class WeiXinExpertNew : UIPage
    {
        #region 分类数据
        public static bool isLimit = false;
        /// <summary>
        /// Each node keeps the category ID in Name and the shown label in Text; the list is shared,
        /// so changing a node changes it everywhere.
        /// </summary>
        public static List<TreeNode> Cates = new List<TreeNode>()
            {
                new TreeNode(){Name="6033", Text="服装内饰" },
                new TreeNode(){Name="7378", Text="鞋靴" },
                new TreeNode(){Name="6831", Text="箱包皮具" },
                new TreeNode(){Name="6932", Text="户外运动" },
                new TreeNode(){Name="7419", Text="食品饮料" },
                new TreeNode(){Name="6625", Text="生鲜" },
                new TreeNode(){Name="7339", Text="酒类" },
                new TreeNode(){Name="1453", Text="家庭清洁/纸品" },
                new TreeNode(){Name="1421", Text="家居日用" },
                new TreeNode(){Name="1653", Text="家纺" },
                new TreeNode(){Name="1142", Text="厨具" },
                new TreeNode(){Name="1001", Text="个人护理" },
                new TreeNode(){Name="6870", Text="美妆护肤" },
                new TreeNode(){Name="135835", Text="图书" },
                new TreeNode(){Name="1701", Text="家装建材" },
                new TreeNode(){Name="1495", Text="家用电器" },
                new TreeNode(){Name="1208", Text="宠物生活" },
                new TreeNode(){Name="1069", Text="农资园艺" },
                new TreeNode(){Name="6153", Text="母婴" },
                new TreeNode(){Name="1972", Text="数码" },
            };
        /// <summary>
        /// Each entry pairs a total and a has-more flag with the promoters fetched for its key.
        /// </summary>
        public static Dictionary<string, DictionaryFinders> dics = new Dictionary<string, DictionaryFinders>();
        static List<Finder> AllPromoters = new List<Finder>();    // 全部优选
        static List<Finder> Finders = new List<Finder>();
        static readonly int PageSize = 20;
        /// <summary>
        /// Paging starts at 1, not 0.
        /// </summary>
        static int Page = 1;    //获取的页码
        static int Type = 1;
        static int Total = 0;
        static int TotalPage = 0;
        static readonly string Url = $"https://store.weixin.qq.com/shop-faas/mmchannelstradeleague/finderSquare/cgi/getSquareTalentList?token=&lang=zh_CN";

        /// <summary>
        /// Children makes this a recursive tree, so items can nest to any depth.
        /// </summary>
        public class CbxItem
        {
            public string Id { get; set; }
            public string Name { get; set; }
            public CbxItem[] Children { get; set; }
        }

        /// <summary>
        /// One cached result set: the reported total, whether more pages remain, and the promoters
        /// gathered so far.
        /// </summary>
        public class DictionaryFinders
        {
            public int Total { get; set; }
            public bool HasMore { get; set; }
            public List<Finder> Finders { get; set; }
        }
        #endregion


        #region 邀请新优选
        //全部优选
        public static List<WeiXinPromotionModel> PromotionModels = new List<WeiXinPromotionModel>();
        //邀请优选
        public static List<WeiXinPromotionModel> InvitePromotions = new List<WeiXinPromotionModel>();
        /// <summary>
        /// Static switch, so turning automatic inviting on or off applies to every page instance.
        /// </summary>
        private static bool IsAutoInvite = false;
        /// <summary>
        /// Public and mutable, starting at 200, so other code can change the invitation cap.
        /// </summary>
        public static int InviteCount = 200;
        public static readonly string ProductUrl = $"https://store.weixin.qq.com/shop-faas/mmchannelstradeleague/finderSquare/cgi/getPromotionProductList?token=&lang=zh_CN";
        public static readonly string InviteUrl = $"https://store.weixin.qq.com/shop-faas/mmchannelstradeleague/finderSquare/cgi/inviteFinderPromotion?token=&lang=zh_CN";
        #endregion 

        #region 获取优选推广数
        public static string ContactUrl = $"https://channels.weixin.qq.com/shop-faas/mmchannelstradeleague/finderSquare/cgi/getPromotionInvitationLimit?token=&lang=zh_CN";

        /// <summary>
        /// Plain static stop flag, read and written without any locking.
        /// </summary>
        private static bool isStopGetContact = false;
        static int AutoTotalPage = 0;
        private static List<Finder> AutoPromoters = new List<Finder>();    //自动获取的数据
        /// <summary>
        /// Contact-count log text is built up in one string.
        /// </summary>
        private static string ContactLogResult = "";
        #endregion

        //获取优选微信和手机号
        static int onlyCount = 50;
        private static bool IsStopGetWechatAndMobile = false;
        public static readonly string MobileUrl = $"https://store.weixin.qq.com/shop-faas/mmchannelstradeleague/finderSquare/cgi/getFinderContact?";
        /// <summary>
        /// WeChat and phone log text is built up in one string.
        /// </summary>
        private static string MobileLogResult = "";
    }
}
