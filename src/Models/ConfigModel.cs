using System.Collections.Generic;

namespace SubMask.Models
{
    // 应用配置
    public class ConfigModel
    {
        // 专业版价格
        public string ProductPrice { get; set; }

        // 支付方式 key 列表（wechat / alipay / human）
        public List<string> PayWays { get; set; }

        // 免费版每日单词上限
        public int FreeDailyWords { get; set; }
    }
}
