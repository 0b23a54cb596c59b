/*
 * Checks the upgrade flow. PayWayManager.BuildPayWays turns the config's PayWays into titled
 * options in config order, drops keys it does not know, and yields none for a null config. An
 * order created on the backend receives a QR code and then reports as unpaid.
 */
using System.Linq;
using System.Threading.Tasks;
using SubMask.Manager;
using SubMask.Models;
using SubMask.Service;
using SubMask.Utils;
using Xunit;

namespace SubMask.Tests
{
    [Collection("backend")]
    public class UpgradeTests
    {
        [Fact]
        public async Task PayWaysOfTheLoadedConfigComeInOrder()
        {
            // This fills UserHandler.Instance.ConfigModel from the backend, whose pay ways are
            // wechat, alipay and human in that order.
            await ApiService.LoadConfigData();

            var payWays = PayWayManager.BuildPayWays(UserHandler.Instance.ConfigModel);

            Assert.Equal(["wechat 微信支付", "alipay 支付宝", "human 人工服务"],
                payWays.Select(p => p.Key + " " + p.Title));
        }

        [Fact]
        public void UnknownPayWaysAndNoConfigGiveNone()
        {
            Assert.Empty(PayWayManager.BuildPayWays(null));
            // "card" is not a known key and is dropped, while alipay is kept.
            var payWays = PayWayManager.BuildPayWays(new ConfigModel { PayWays = ["card", "alipay"] });
            Assert.Equal(["alipay"], payWays.Select(p => p.Key));
        }

        [Fact]
        public async Task AnOrderGetsAQrCodeAndStaysUnpaid()
        {
            // 与 UpgradeWindow 下单时相同的调用
            var order = await ApiClient.PostFormAsync<ApiResponse<UserTradeModel>>(
                AppConfig.BaseUrl + "/wxpay/wxpayTradePrecreate",
                new { uuid = UUIDUtil.GetUUID(), deviceId = DeviceUtil.GetDeviceId() });

            Assert.Equal(200, order.Code);
            // The QR code text must contain the order number that the backend returned.
            Assert.Contains(order.Data.OutTradeNo, order.Data.QrCode);

            var status = await ApiClient.GetAsync<ApiResponse<UserTradeModel>>(
                AppConfig.BaseUrl + "/user/queryOrderStatus", new { orderNo = order.Data.OutTradeNo });
            // The order was never paid, so querying its status returns 202 rather than 200.
            Assert.Equal(202, status.Code);
        }
    }
}
