namespace SubMask.Models
{
    // 订单
    public class UserTradeModel
    {
        // 订单号
        public string OutTradeNo { get; set; }

        // 支付二维码内容
        public string QrCode { get; set; }
    }
}
