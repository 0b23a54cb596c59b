using System.Collections.Generic;
using SubMask.Models;

namespace SubMask.Manager
{
    public static class PayWayManager
    {
        // 支付方式 key 对应的名称
        private static readonly Dictionary<string, string> _titles = new()
        {
            { "wechat", "微信支付" },
            { "alipay", "支付宝" },
            { "human", "人工服务" },
        };

        /// <summary>
        /// One item per key of config.PayWays, in order; unknown keys and a null config give none.
        /// </summary>
        public static List<PayWayItem> BuildPayWays(ConfigModel config)
        {
            var result = new List<PayWayItem>();
            if (config?.PayWays == null)
                return result;

            foreach (var key in config.PayWays)
            {
                if (_titles.TryGetValue(key, out var title))
                    result.Add(new PayWayItem { Key = key, Title = title });
            }
            return result;
        }
    }
}
