/*
 * Runs the startup loads against the test backend shared through the "backend" collection.
 * ApiService fills UserHandler's user and config and the free_daily_words setting, and leaves no
 * licence. A backend error code comes back in the response instead of an exception, and connection
 * failures are absorbed. The fixture's URL is what SUBMASK_API_URL is put back to afterwards.
 * NetworkMonitor is checked to hand its current state to a handler added after Start.
 */
using System;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Threading.Tasks;
using SubMask.Manager;
using SubMask.Models;
using SubMask.Properties;
using SubMask.Service;
using SubMask.Utils;
using Xunit;

namespace SubMask.Tests
{
    [Collection("backend")]
    public class StartupTests
    {
        private readonly Backend _backend;

        public StartupTests(Backend backend)
        {
            _backend = backend;
            // A reset before each test keeps earlier writes from leaking in, and the backend-down
            // test expects free_daily_words to read 0 when nothing was loaded.
            Settings.Default.Reset();
        }

        [Fact]
        public async Task StartupLoadsFillUserAndConfigAndLeaveNoLicence()
        {
            // The three loads are awaited one after another, so the assertions below see the state
            // they all leave behind.
            await ApiService.LoadUserData();
            await ApiService.LoadConfigData();
            await ApiService.LoadLicenseData();

            Assert.Equal(UUIDUtil.GetUUID(), UserHandler.Instance.User.Uuid);
            Assert.Equal("¥19.9", UserHandler.Instance.ConfigModel.ProductPrice);
            Assert.Equal(["wechat", "alipay", "human"], UserHandler.Instance.ConfigModel.PayWays);
            // AboutWindow 读取的方式
            Assert.Equal(30, int.Parse(Settings.Default["free_daily_words"].ToString()));
            Assert.Equal("", Settings.Default.license);
            Assert.False(LicenseManager.Instance.IsPro());
        }

        [Fact]
        public async Task ErrorCodeFromTheBackendIsReturned()
        {
            // An unrecognised deviceId makes the backend answer 400, and the client returns that
            // as Code with null Data.
            var response = await ApiClient.GetAsync<ApiResponse<UserModel>>(
                AppConfig.BaseUrl + "/user/info", new { deviceId = "device" });

            Assert.Equal(400, response.Code);
            Assert.Null(response.Data);
        }

        [Fact]
        public async Task LoadsWithTheBackendDownReturnWithoutThrowing()
        {
            // 一个刚释放、无人监听的本机端口
            var listener = new TcpListener(IPAddress.Loopback, 0);
            // Port 0 lets the system choose a free port, and stopping the listener leaves nothing
            // listening there, so connection attempts are refused.
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            // Pointing SUBMASK_API_URL at that dead port makes every load below fail to connect.
            Environment.SetEnvironmentVariable("SUBMASK_API_URL", $"http://127.0.0.1:{port}");
            // These are cleared first so that the nulls asserted later can only mean that the
            // failed loads set nothing.
            UserHandler.Instance.User = null;
            UserHandler.Instance.ConfigModel = null;
            try
            {
                await ApiService.LoadUserData();
                await ApiService.LoadConfigData();
                await ApiService.LoadLicenseData();
            }
            finally
            {
                // The finally block restores the fixture's URL even if a load throws, so later
                // tests in the collection reach the backend again.
                Environment.SetEnvironmentVariable("SUBMASK_API_URL", _backend.Url);
            }

            Assert.Null(UserHandler.Instance.User);
            Assert.Null(UserHandler.Instance.ConfigModel);
            Assert.Equal(0, Settings.Default.free_daily_words);
        }

        [Fact]
        public void NetworkStateReachesAHandlerAddedAfterStart()
        {
            // Subscribing after Start must deliver the current availability straight away, and
            // removing the handler at once means state holds only that first value.
            NetworkMonitor.Start();
            bool? state = null;
            Action<bool> handler = isOnline => state = isOnline;
            NetworkMonitor.NetworkChanged += handler;
            NetworkMonitor.NetworkChanged -= handler;

            Assert.Equal(NetworkInterface.GetIsNetworkAvailable(), state);
        }
    }
}
