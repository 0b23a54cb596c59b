/*
 * Key is a config pay-way key; Title is the name PayWayManager gives it.
 */
namespace SubMask.Models
{
    // 支付方式
    public class PayWayItem
    {
        public string Key { get; set; }

        public string Title { get; set; }
    }
}
