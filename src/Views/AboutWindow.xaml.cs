/*
 * Fills an About dialog with the app icon, version, device UUID and a free-versus-pro feature
 * summary, and lets the user copy the UUID, open the website or start an upgrade. The upgrade
 * button is disabled once LicenseManager reports pro, both when the window is built and whenever
 * LicenseSaved fires afterwards. Closing only hides the window, so one instance and its
 * LicenseSaved subscription outlive each close.
 */
using SubMask.Manager;
using SubMask.Properties;
using SubMask.Utils;
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace SubMask.Views
{
    public partial class AboutWindow : Window
    {
        public AboutWindow()
        {
            InitializeComponent();
            InitData();
            // InitData has already set the button for the license present at construction; later
            // license saves re-check pro status through OnLicenseSaved.
            LicenseManager.Instance.LicenseSaved += OnLicenseSaved;
        }

        private void InitData()
        {
            // 软件图标
            var bmp = new BitmapImage(new Uri(AppPaths.GetAsset("app.png")));
            AppImage.Source = bmp;

            // 标题
            TitleBlock.Text = "字幕学 — 看视频，也能学英语，通过字幕识别与单词注释辅助学习。";

            // 版本信息
            UpdateInfoText();

            // 版本号
            VersionText.Text = AppConfig.Version;

            // UUID
            UuidText.Text = "No. " + UUIDUtil.GetUUID();

            // 升级按钮
            if (Manager.LicenseManager.Instance.IsPro())
            {
                UpgradeBtn.IsEnabled = false;
                UpgradeBtn.Content = "已升级为专业版";
            }
        }

        private void UpdateInfoText()
        {
            // 免费版每日单词上限（不大于 0 则使用 AppConfig 值）
            var dailyLimit = int.Parse(Settings.Default["free_daily_words"].ToString());
            // The free_daily_words setting must hold an integer string or int.Parse throws; a
            // value of 0 or less falls back to AppConfig.FreeWordLimit, so 0 shows FreeWordLimit
            // while 30 shows 30.
            var wordNoteLimit = dailyLimit > 0 ? dailyLimit : AppConfig.FreeWordLimit;

            var web_site = "https://www.subtitle-learning.example";

            // Clearing first keeps a repeated call from appending a second copy of the text.
            InfoBox.Inlines.Clear();
            InfoBox.LineHeight = 24;

            InfoBox.Inlines.Add(new Run("字幕学分为「免费版」和「专业版」。\n") { FontWeight = FontWeights.Bold });

            // 免费版
            InfoBox.Inlines.Add(new Run("免费版：\n") { FontWeight = FontWeights.Bold });
            InfoBox.Inlines.Add(new Run("• 字幕遮挡\n"));
            InfoBox.Inlines.Add(new Run("• 字幕单词注释（每日最多 "));
            InfoBox.Inlines.Add(new Run(wordNoteLimit.ToString()) { FontWeight = FontWeights.Bold });
            InfoBox.Inlines.Add(new Run(" 个）\n"));

            // 专业版
            InfoBox.Inlines.Add(new Run("专业版：\n") { FontWeight = FontWeights.Bold });
            InfoBox.Inlines.Add(new Run("• 字幕遮挡\n"));
            InfoBox.Inlines.Add(new Run("• 无限单词注释\n"));
            InfoBox.Inlines.Add(
                new Run("• 单词等级过滤（初中 / 高中 / 四级 / 六级 / 考研 / 托福 / SAT）\n")
            );

            InfoBox.Inlines.Add(new Run("如需帮助或反馈问题，请随时访问「字幕学」的 "));

            var link = new Hyperlink(new Run("官网"))
            {
                NavigateUri = new Uri(web_site),
                Foreground = new SolidColorBrush(Color.FromRgb(0, 122, 255)),
                TextDecorations = System.Windows.TextDecorations.Underline,
            };
            // A Hyperlink in a plain Window does not navigate by itself, so the handler opens the
            // URI through the shell, which hands it to the default browser; Handled stops the
            // event from routing further.
            link.RequestNavigate += (s, e) =>
            {
                try
                {
                    Process.Start(
                        new ProcessStartInfo { FileName = e.Uri.AbsoluteUri, UseShellExecute = true }
                    );
                }
                catch (Exception ex)
                {
                    MessageBox.Show("无法打开链接: " + ex.Message);
                }
                e.Handled = true;
            };
            InfoBox.Inlines.Add(link);
            InfoBox.Inlines.Add(new Run(" 以获取更多支持。"));
        }

        private void OnClose(object sender, RoutedEventArgs e)
        {
            Hide();
        }

        private void OnUpgrade(object sender, RoutedEventArgs e)
        {
            // NetStatus is set from NetworkMonitor.NetworkChanged at startup; while it reads false
            // the upgrade dialog is not opened.
            if (Utils.UserHandler.Instance.NetStatus == false)
            {
                MessageBox.Show("网络连接错误，请检测");
                return;
            }

            var upgradeWindow = new UpgradeWindow { Owner = this };
            // ShowDialog blocks until the upgrade window closes, and Owner keeps it above this
            // window.
            upgradeWindow.ShowDialog();
        }

        private void OnCopyUUID(object sender, MouseButtonEventArgs e)
        {
            // Copies the bare UUID, without the "No. " prefix shown in UuidText.
            Clipboard.SetText(SubMask.Utils.UUIDUtil.GetUUID());
            MessageBox.Show("已复制到剪贴板");
        }

        private void OnLicenseSaved()
        {
            // 确保在 UI 线程执行
            Dispatcher.Invoke(() =>
            {
                // Runs inside Dispatcher.Invoke because LicenseSaved may be raised off the UI
                // thread; the button is only disabled here, never re-enabled.
                if (Manager.LicenseManager.Instance.IsPro())
                {
                    UpgradeBtn.IsEnabled = false;
                    UpgradeBtn.Content = "已升级为专业版";
                }
            });
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            // Cancelling and hiding keeps the instance reusable, so it can be shown again with its
            // data intact.
            e.Cancel = true;
            Hide();
        }
    }
}
