/*
 * One creator of the promoter square as the server lists it, with the WeChat ID and phone that
 * the phone batch fills in. The property names are the server's field names and the grid's
 * column names.
 */
namespace 启动程序.Model.WeiXin
{
    public class Finder
    {
        public string finderUsername { get; set; }
        public string openfinderid { get; set; }
        public string finderNickname { get; set; }
        public int fansNumber { get; set; }
        public int finderSexType { get; set; }
        public bool canInvoice { get; set; }
        public bool hasContact { get; set; }
        public string headImg { get; set; }
        public string introduction { get; set; }
        /// <summary>
        /// Set when this shop has invited the creator already or the invitation awaits an answer.
        /// </summary>
        public bool addCompare { get; set; }
        public double gmv { get; set; }
        public double perUvPrice { get; set; }
        public double windowsScore { get; set; }
        public double liveGpm { get; set; }
        public int liveAvgUv { get; set; }
        public double liveGmv { get; set; }
        public int liveCnt { get; set; }
        public double livePerUvPrice { get; set; }
        public double videoGpm { get; set; }
        public int videoAvgUv { get; set; }
        public int videoCnt { get; set; }
        public double videoPerUvPrice { get; set; }
        public double videoGmv { get; set; }
        public string wechat { get; set; }
        public string mobile { get; set; }

        /// <summary>
        /// The value of the property with this name, or null when there is none.
        /// </summary>
        public object GetValue(string name)
        {
            return this.GetType().GetProperty(name)?.GetValue(this);
        }
    }
}
