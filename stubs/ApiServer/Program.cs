// 替身：SubMask 后端（stand-in for the backend）。内存中的 ASP.NET Core minimal API，只供本机测试和试用。
// 授权接口总是拒绝，订单总是未支付：这里不签发授权，也不收款。
// 启动：dotnet run --project stubs/ApiServer -- --urls http://127.0.0.1:5080
using System;
using System.Collections.Concurrent;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;

namespace ApiServer
{
    public static class Program
    {
        public static void Main(string[] args) => Build(args).Run();

        public static WebApplication Build(string[] args)
        {
            var builder = WebApplication.CreateBuilder(new WebApplicationOptions
            {
                Args = args,
                ContentRootPath = AppContext.BaseDirectory,
            });
            var app = builder.Build();
            var config = app.Configuration.GetSection("Config");

            // 已注册设备：uuid → deviceId；订单：订单号 → uuid
            var users = new ConcurrentDictionary<string, string>();
            var orders = new ConcurrentDictionary<string, string>();

            app.MapGet("/user/info", (string uuid, string deviceId) =>
            {
                if (string.IsNullOrEmpty(uuid))
                    return Answer(400, "缺少 uuid");
                users[uuid] = deviceId;
                return Answer(200, "ok", new { uuid, deviceId });
            });

            app.MapGet("/config", () => Answer(200, "ok", new
            {
                productPrice = config["ProductPrice"],
                payWays = config.GetSection("PayWays").Get<string[]>(),
                freeDailyWords = config.GetValue<int>("FreeDailyWords"),
            }));

            // 授权服务替身：总是拒绝
            app.MapGet("/user/license", () => Answer(403, "未授权"));

            app.MapPost("/wxpay/wxpayTradePrecreate", (HttpRequest request) => Precreate(request, "wxpay", orders));
            app.MapPost("/alipay/alipayTradePrecreate", (HttpRequest request) => Precreate(request, "alipay", orders));

            // 支付替身：已知订单总是未支付
            app.MapGet("/user/queryOrderStatus", (string orderNo) =>
                orderNo != null && orders.ContainsKey(orderNo) ? Answer(202, "未支付") : Answer(404, "订单不存在"));

            return app;
        }

        // 下单：创建内存订单，二维码内容为指向该订单的支付链接
        private static async System.Threading.Tasks.Task<IResult> Precreate(
            HttpRequest request, string payWay, ConcurrentDictionary<string, string> orders)
        {
            var form = await request.ReadFormAsync();
            string uuid = form["uuid"];
            if (string.IsNullOrEmpty(uuid))
                return Answer(400, "缺少 uuid");

            var outTradeNo = Guid.NewGuid().ToString("N");
            orders[outTradeNo] = uuid;
            return Answer(200, "ok", new { outTradeNo, qrCode = $"https://pay.app.example/{payWay}/{outTradeNo}" });
        }

        // 统一返回 HTTP 200 和 {code, message, data}
        private static IResult Answer(int code, string message, object data = null) =>
            Results.Json(new { code, message, data });
    }
}
