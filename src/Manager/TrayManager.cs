/*
 * Init creates the mask, OCR and annotation windows up front, wires their events, builds the
 * context menu and shows the icon. Menu items toggle windows and keep their check marks in step
 * with visibility, including when a window hides itself and raises WindowHidden. OCR text from the
 * OCR window is annotated by AnnotationManager with the current mask and shown, together with the
 * usage line, in the annotation window. Dispose removes the icon.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using SubMask.Utils;
using SubMask.Views;

namespace SubMask.Manager
{
    /// <summary>
    /// The tray icon and its menu, the program's only entry point; it owns one instance of each
    /// window for the program's life and hands OCR text on to the annotation window.
    /// </summary>
    public class TrayManager : IDisposable
    {
        private NotifyIcon _notifyIcon;
        private ToolStripMenuItem _maskItem;
        private ToolStripMenuItem _ocrItem;

        private MaskWindow _maskWindow;
        private OCRWindow _ocrWindow;
        private AnnotationWindow _annotationWindow;
        private PreferencesWindow _preferencesWindow;
        private AboutWindow _aboutWindow;

        // 创建托盘图标和菜单
        public void Init()
        {
            _maskWindow = new();
            _ocrWindow = new();
            _annotationWindow = new();

            // 窗口自行隐藏时取消勾选
            _maskWindow.WindowHidden += (s, e) => _maskItem.Checked = false;
            // HideOcr also hides the annotation window, so the OCR window hiding itself takes both
            // down and unchecks the item.
            _ocrWindow.WindowHidden += (s, e) => HideOcr();

            // 识别文本 → 单词注释
            _ocrWindow.OCRTextRecognized += OnOCRTextRecognized;

            _maskItem = new ToolStripMenuItem("字幕遮挡", null, (s, e) => ToggleMask());
            _ocrItem = new ToolStripMenuItem("字幕识别", null, (s, e) => ToggleOcr());

            var menu = new ContextMenuStrip();
            menu.Items.Add(_maskItem);
            menu.Items.Add(_ocrItem);
            menu.Items.Add(new ToolStripSeparator());
            // 偏好设置和关于在第一次打开时创建（关于窗口因此显示已加载的配置），之后复用
            menu.Items.Add("偏好设置", null, (s, e) => ShowWindow(_preferencesWindow ??= new()));
            menu.Items.Add("关于", null, (s, e) => ShowWindow(_aboutWindow ??= new()));
            menu.Items.Add(new ToolStripSeparator());
            menu.Items.Add("退出", null, (s, e) => System.Windows.Application.Current.Shutdown());

            using var bitmap = new Bitmap(AppPaths.GetAsset("app.png"));
            _notifyIcon = new NotifyIcon
            {
                Text = AppConfig.AppName,
                Icon = Icon.FromHandle(bitmap.GetHicon()),
                ContextMenuStrip = menu,
                Visible = true,
            };
        }

        // 字幕遮挡：显示/隐藏遮挡窗口
        private void ToggleMask()
        {
            if (_maskWindow.IsVisible)
            {
                _maskWindow.Hide();
                return;
            }
            _maskWindow.Show();
            _maskItem.Checked = true;
        }

        // 字幕识别：识别窗口和注释窗口一起显示/隐藏
        private void ToggleOcr()
        {
            if (_ocrWindow.IsVisible)
            {
                HideOcr();
                return;
            }
            _ocrWindow.Show();
            _annotationWindow.Show();
            _ocrItem.Checked = true;
        }

        private void HideOcr()
        {
            _ocrWindow.Hide();
            _annotationWindow.Hide();
            _ocrItem.Checked = false;
        }

        // 在 UI 线程上收到识别文本
        private void OnOCRTextRecognized(string text)
        {
            var annotation = AnnotationManager.Instance;
            // Annotate runs before GetUsage so the usage line includes the words this text just
            // used.
            _annotationWindow.UpdateSubtitle(annotation.Annotate(text, PreferencesManager.Instance.Mask));
            _annotationWindow.UpdateUsage(annotation.GetUsage());
        }

        /// <summary>
        /// Show alone does not raise an already open window; Activate brings it to the front.
        /// </summary>
        private static void ShowWindow(System.Windows.Window window)
        {
            window.Show();
            window.Activate();
        }

        // 移除托盘图标
        public void Dispose()
        {
            // The null check makes a second Dispose, or a Dispose before Init, do nothing.
            if (_notifyIcon == null)
                return;
            _notifyIcon.Visible = false;
            _notifyIcon.Dispose();
            _notifyIcon = null;
        }
    }
}
