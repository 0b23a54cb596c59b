/*
 * Upgrade window for buying the pro licence. Choosing WeChat or Alipay posts a precreate request,
 * shows the returned payment QR code in an expanded panel, and polls the order every two seconds
 * until the server reports success. It then polls the licence endpoint every three seconds, saves
 * the licence and closes. Choosing "human" opens the website instead. orderNo and checktime are
 * the state shared between the click handler, the polling and the close-panel handler.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using SubMask.Manager;
using SubMask.Models;
using SubMask.Service;
using SubMask.Utils;
using MahApps.Metro.Controls;

namespace SubMask.Views
{
    public partial class UpgradeWindow
    {
        private List<PayWayItem> payWays = new();
        private string orderNo;
        /// <summary>
        /// True while the QR panel is open; QueryOrderStatus schedules another poll only while it
        /// is set, and closing the panel clears it.
        /// </summary>
        private bool checktime;

        // 窗口高度
        private const double NormalHeight = 230;
        private const double ExpandHeight = 480;

        public UpgradeWindow()
        {
            InitializeComponent();
            // Reads the internal ConfigModel field of the shared UserHandler, so that field must
            // be assigned before this window is constructed or this line throws.
            PriceTextBlock.Text = UserHandler.Instance.ConfigModel.ProductPrice;
            SetupPayWays(UserHandler.Instance.ConfigModel);
        }

        // 初始化支付方式
        public void SetupPayWays(ConfigModel config)
        {
            payWays = PayWayManager.BuildPayWays(config);
            PaywayComboBox.ItemsSource = payWays;
            PaywayComboBox.DisplayMemberPath = "Title";
            // Preselects the first payment way; SureButton_Click checks the index against payWays
            // again.
            PaywayComboBox.SelectedIndex = 0;
        }

        // 确定按钮点击
        private async void SureButton_Click(object sender, RoutedEventArgs e)
        {
            // ShowLoading disables the button during a request and while a QR code is shown, so a
            // second click cannot create another order.
            if (!SureButton.IsEnabled) return;

            int index = PaywayComboBox.SelectedIndex;
            if (index < 0 || index >= payWays.Count) return;

            PayWayItem item = payWays[index];

            // Only these three keys do anything; any other key is ignored.
            if (item.Key == "wechat" || item.Key == "alipay")
            {
                try
                {
                    await RequestPayTradePrecreate(item.Key);
                }
                catch (Exception ex)
                {
                    HideLoading();
                    MessageBox.Show("请求失败：" + ex.Message);
                }
            }
            else if (item.Key == "human")
            {
                OpenWebsite();
            }
        }

        // 请求微信/支付宝下单
        private async Task RequestPayTradePrecreate(string payType)
        {
            try
            {
                ShowLoading();
                // Any payType other than "wechat" goes to the Alipay endpoint.
                string url = (payType == "wechat")
                    ? AppConfig.BaseUrl + "/wxpay/wxpayTradePrecreate"
                    : AppConfig.BaseUrl + "/alipay/alipayTradePrecreate";
                // Both values identify this machine to the server: the persisted UUID and the
                // hashed device id.
                var parameters = new
                {
                    uuid = UUIDUtil.GetUUID(),
                    deviceId = DeviceUtil.GetDeviceId()
                };

                var response = await ApiClient.PostFormAsync<ApiResponse<UserTradeModel>>(url,parameters);
                // On success the loading state is left on, so the button stays disabled until
                // ClosePayView_Click calls HideLoading.
                if (response != null && response.Code == 200)
                {
                    CreateQR(response.Data, payType);
                }
                else
                {
                    HideLoading();
                    MessageBox.Show(response?.Message ?? "下单失败");
                }
            }
            catch (Exception ex)
            {
                HideLoading();
                MessageBox.Show("请求失败：" + ex.Message);
            }
        }

        // 打开网页
        private void OpenWebsite()
        {
            Process.Start(new ProcessStartInfo
            {
                FileName = AppConfig.WebSiteUrl,
                UseShellExecute = true
            });
        }

        // 生成二维码
        private void CreateQR(UserTradeModel model, string payType)
        {
            var bitmap = QRUtil.GenerateQRCode(model.QrCode, 200, 200);
            PayQRImgView.Source = bitmap;
            PaywayTipTextBlock.Text = payType == "wechat" ? "请打开微信【扫一扫】" : "请打开支付宝【扫一扫】";
            ShowPayViewBgView();
            // orderNo is stored and checktime is set before polling starts, because
            // QueryOrderStatus reads both fields.
            orderNo = model.OutTradeNo;
            checktime = true;
            // Not awaited, so polling carries on in the background after this method returns.
            QueryOrderStatus();
        }

        // 查询订单状态
        private async Task QueryOrderStatus()
        {
            try
            {
                string url = AppConfig.BaseUrl + "/user/queryOrderStatus";
                var parameters = new
                {
                    orderNo = orderNo
                };

                var response = await ApiClient.GetAsync<ApiResponse<UserTradeModel>>(url, parameters);
                // Any 200 response is treated as paid; other codes mean keep waiting.
                if (response != null && response.Code == 200)
                {
                    HidePayViewBgView();
                    checktime = false;
                    await LoadLicense();
                }
                else if (checktime)
                {
                    // Each retry awaits the next call, so polling continues until payment is
                    // confirmed or checktime is cleared; an exception ends it silently.
                    await Task.Delay(2000);
                    await QueryOrderStatus();
                }
            }
            catch (Exception)
            {
                // ignore
            }
        }

        // 加载授权
        private async Task LoadLicense()
        {
            try
            {
                string url = AppConfig.BaseUrl + "/user/license";
                var parameters = new
                {
                    uuid = UUIDUtil.GetUUID(),
                    deviceId = DeviceUtil.GetDeviceId()
                };

                var response = await ApiClient.GetAsync<ApiResponse<LicenseModel>>(url, parameters);
                // The null-conditional makes a null response fail this test instead of throwing.
                if (response?.Code == 200 && response.Data != null)
                {
                    LicenseManager.Instance.SaveLicense(response.Data);
                    MessageBox.Show("升级专业版成功");
                    Close();
                    return;
                }

                // Retries every three seconds with no limit and no checktime check, until a
                // licence arrives or a request throws, which is only logged to the console.
                await Task.Delay(3000);
                await LoadLicense();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        // ================= UI 控制 =================
        private void ShowLoading()
        {
            SureButton.IsEnabled = false;
            LoadingRing.Visibility = Visibility.Visible;
            LoadingRing.IsActive = true;
            ButtonText.Text = "处理中...";
        }

        private void HideLoading()
        {
            SureButton.IsEnabled = true;
            LoadingRing.IsActive = false;
            LoadingRing.Visibility = Visibility.Collapsed;
            ButtonText.Text = "确定";
        }

        // 显示支付窗口背景
        private void ShowPayViewBgView()
        {
            PayViewBgView.Visibility = Visibility.Visible;
            AnimateWindowHeight(Height, ExpandHeight);
        }

        // 隐藏支付窗口背景
        private void HidePayViewBgView()
        {
            AnimateWindowHeight(Height, NormalHeight);
            // Collapses the panel once the 200 ms height animation has run; the continuation can
            // run off the UI thread, so the change goes through Dispatcher.Invoke.
            Task.Delay(200).ContinueWith(_ =>
            {
                Dispatcher.Invoke(() => { PayViewBgView.Visibility = Visibility.Collapsed; });
            });
        }

        // 关闭支付窗口
        private void ClosePayView_Click(object sender, RoutedEventArgs e)
        {
            // Clearing checktime stops any further order polling, and HideLoading re-enables the
            // button so a new order can be placed.
            checktime = false;
            HideLoading();
            HidePayViewBgView();
        }

        // 窗口高度动画
        private void AnimateWindowHeight(double from, double to)
        {
            // Starts from the current Height, so an animation reversed midway continues from
            // wherever the window is; both directions take 200 ms.
            var animation = new DoubleAnimation
            {
                From = from,
                To = to,
                Duration = TimeSpan.FromMilliseconds(200),
                EasingFunction = new QuadraticEase()
            };

            BeginAnimation(HeightProperty, animation);
        }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
        }
    }
}
