namespace 启动程序.Model.WeiXin
{
    /// <summary>
    /// One of the shop's products, as the product chooser lists it and an invitation sends it.
    /// </summary>
    public class WeiXinPromotionModel
    {
        public string productId { get; set; }
        public string title { get; set; }
        public double price { get; set; }

        public override string ToString()
        {
            return $"{this.title}  ￥{this.price}";
        }
    }

    /// <summary>
    /// The shop's contact that an invitation gives the creator.
    /// </summary>
    public class WeiXinContactModel
    {
        public string contactName { get; set; }
        public string contactPhone { get; set; }
    }
}
