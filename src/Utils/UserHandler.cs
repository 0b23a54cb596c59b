/*
 * Lazily created, process-wide singleton that holds session state: network status, the user, the
 * site config, the payment ways and the current trade.
 */
using System;
using SubMask.Models;

namespace SubMask.Utils
{
    public class UserHandler
    {
        // 单例
        public static UserHandler Instance => _instance.Value;

        private UserHandler() { }

        // 网络状态
        public bool NetStatus { get; set; }

        // 当前用户
        public UserModel User { get; set; }

        // 网站配置
        public ConfigModel Config { get; set; }

        // 支付方式
        public System.Collections.Generic.List<PayWayItem> PayWays { get; set; }

        // 当前订单
        public UserTradeModel CurrentTrade { get; set; }
        
        /// <summary>
        /// These internal fields are separate storage from the User and Config properties, so
        /// setting one does not set the other; UpgradeWindow reads ConfigModel.
        /// </summary>
        internal ConfigModel ConfigModel;
        internal UserModel UserModel;

        // 单例
        private static readonly Lazy<UserHandler> _instance = new(() => new UserHandler());
    }
}
