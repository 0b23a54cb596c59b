/*
 * Marks a screen region with its own frame and runs OCRManager on it: the window's bounds,
 * converted to physical pixels, become CaptureRect, refreshed on every move and resize.
 * Recognition starts when the window loads or becomes visible and stops when it is hidden.
 * Recognized text is re-raised on the UI thread as OCRTextRecognized. Border width and colour
 * follow PreferencesManager until the window closes.
 */
using System;
using System.Windows;
using System.Windows.Media;
using SubMask.Manager;

namespace SubMask.Views
{
    public partial class OCRWindow : Window
    {
        public event EventHandler WindowHidden;
        private OCRManager _ocr;

        public event System.Action<string> OCRTextRecognized;

        public OCRWindow()
        {
            InitializeComponent();
            InitWindow();
            _ocr = new OCRManager();

            // On first show both Loaded and IsVisibleChanged can call StartOCR, which is why it
            // removes its handler before adding it.
            Loaded += (s, e) => StartOCR();
            LocationChanged += (s, e) => UpdateCaptureRect();
            SizeChanged += (s, e) => UpdateCaptureRect();

            IsVisibleChanged += (s, e) =>
            {
                if (IsVisible) StartOCR();
                else
                {
                    StopOCR();
                    WindowHidden?.Invoke(this, EventArgs.Empty);
                }
            };

            // 订阅偏好设置变化
            PreferencesManager.Instance.PreferencesChanged += OnPreferencesChanged;
            ApplyPreferences();
        }

        private void InitWindow()
        {
            var screen = SystemParameters.WorkArea;
            Left = (screen.Width - Width) / 2;
            Top = 500;
        }

        private void StartOCR()
        {
            if (_ocr == null) return;
            UpdateCaptureRect();
            // Removing first keeps repeated starts from attaching OnOCRText twice and raising each
            // text twice.
            _ocr.OnTextRecognized -= OnOCRText;
            _ocr.OnTextRecognized += OnOCRText;
            _ocr.Start();
        }

        private void StopOCR()
        {
            if (_ocr == null) return;
            _ocr.Stop();
            _ocr.OnTextRecognized -= OnOCRText;
        }

        /// <summary>
        /// Invoke blocks the thread raising OnTextRecognized until the subscribers of
        /// OCRTextRecognized have run on the UI thread.
        /// </summary>
        private void OnOCRText(string text)
        {
            // 必须通过 UI 线程
            Dispatcher.Invoke(() => OCRTextRecognized?.Invoke(text));
        }

        private void UpdateCaptureRect()
        {
            if (_ocr == null) return;

            // 获取窗口的 DPI 缩放
            var dpi = VisualTreeHelper.GetDpi(this);
            // WPF positions are device-independent units: at 150% scaling, Left 400 and Width 800
            // become x 600 and w 1200, and the casts truncate any fraction.
            double scaleX = dpi.DpiScaleX, scaleY = dpi.DpiScaleY;

            // 窗口逻辑坐标 → 屏幕物理坐标
            int x = (int)(Left * scaleX);
            int y = (int)(Top * scaleY);
            int w = (int)(Width * scaleX);
            int h = (int)(Height * scaleY);

            _ocr.CaptureRect = new System.Drawing.Rectangle(x, y, w, h);
        }

        private void OnDragMove(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (e.LeftButton == System.Windows.Input.MouseButtonState.Pressed)
                DragMove();
        }

        private void OnPreferencesChanged()
        {
            Dispatcher.Invoke(ApplyPreferences);
        }

        private void ApplyPreferences()
        {
            var p = PreferencesManager.Instance;
            BackgroundBorder.BorderThickness = new System.Windows.Thickness(p.OcrBorderWidth);
            BackgroundBorder.BorderBrush = new SolidColorBrush(p.OcrBorderColor);
        }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            // Unsubscribes from the singleton; hiding alone keeps the subscription.
            PreferencesManager.Instance.PreferencesChanged -= OnPreferencesChanged;
        }

        private void OnClose(object sender, RoutedEventArgs e) => Hide();
    }
}
