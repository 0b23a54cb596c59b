/*
 * Preferences window that copies PreferencesManager settings into sliders, text fields, colour
 * previews and level checkboxes. Each change the user makes is written straight back to the
 * manager, with no separate save step. Launch-at-login is read and set through
 * LaunchAtLoginManager. Closing the window only hides it, so the same instance can be reopened.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;
using SubMask.Manager;
using SubMask.Models;

namespace SubMask.Views
{
    public partial class PreferencesWindow
    {
        // 标记正在加载初始值，防止事件触发时写入偏好
        private bool _isLoading = true;

        public PreferencesWindow()
        {
            InitializeComponent();
            LoadData();
            // Cleared only after LoadData has run, so slider events raised while the controls are
            // being filled see it as true.
            _isLoading = false;
        }

        // ================= 加载数据 =================
        private void LoadData()
        {
            var pref = PreferencesManager.Instance;

            // OCR 边框宽度
            ocrWidthSlider.Value = pref.OcrBorderWidth;
            // The text field is filled directly here because the slider handler returns early
            // while loading and would not update it.
            ocrWidthField.Text = pref.OcrBorderWidth.ToString();
            ocrColorPreview.Background = new SolidColorBrush(pref.OcrBorderColor);

            // 标注字体大小
            annotationSlider.Value = pref.AnnotationFontSize;
            annotationWidthField.Text = pref.AnnotationFontSize.ToString();
            annotationColorPreview.Background = new SolidColorBrush(pref.AnnotationFontColor);

            // 遮罩级别
            var mask = pref.Mask;
            // Each checkbox reflects one flag bit of the stored mask; for example, a stored mask
            // of JH|CET4 ticks only jhBox and cet4Box.
            jhBox.IsChecked = mask.HasFlag(WordLevelMask.JH);
            mhBox.IsChecked = mask.HasFlag(WordLevelMask.MH);
            cet4Box.IsChecked = mask.HasFlag(WordLevelMask.CET4);
            cet6Box.IsChecked = mask.HasFlag(WordLevelMask.CET6);
            peeBox.IsChecked = mask.HasFlag(WordLevelMask.PEE);
            toeflBox.IsChecked = mask.HasFlag(WordLevelMask.TOEFL);
            satBox.IsChecked = mask.HasFlag(WordLevelMask.SAT);

            // 开机启动
            launchSwitch.IsChecked = LaunchAtLoginManager.Instance.IsEnabled();
        }

        // ================= 遮罩级别变化 =================
        private WordLevelMask CurrentMask()
        {
            // Starts with no flags and ORs in one flag per ticked box; IsChecked == true treats a
            // null state as unticked. Ticking only mhBox and satBox gives MH|SAT, and ticking none
            // gives 0.
            WordLevelMask mask = 0;
            if (jhBox.IsChecked == true) mask |= WordLevelMask.JH;
            if (mhBox.IsChecked == true) mask |= WordLevelMask.MH;
            if (cet4Box.IsChecked == true) mask |= WordLevelMask.CET4;
            if (cet6Box.IsChecked == true) mask |= WordLevelMask.CET6;
            if (peeBox.IsChecked == true) mask |= WordLevelMask.PEE;
            if (toeflBox.IsChecked == true) mask |= WordLevelMask.TOEFL;
            if (satBox.IsChecked == true) mask |= WordLevelMask.SAT;
            return mask;
        }


        /// <summary>
        /// Rebuilds the whole mask from all seven boxes instead of toggling a single bit, so after
        /// each call the stored mask matches the boxes.
        /// </summary>
        private void MaskChanged(object sender, RoutedEventArgs e)
        {
            var mask = CurrentMask();
            PreferencesManager.Instance.Mask = mask;
        }

        // ================= OCR 宽度 =================
        private void ocrWidthSliderChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Assigning the slider's Value in LoadData raises this event, and skipping it here
            // stops the loaded width from being written back.
            if (_isLoading) return;
            // The cast truncates, so a slider value of 3.8 is stored as 3.
            var value = (int)e.NewValue;
            ocrWidthField.Text = value.ToString();
            PreferencesManager.Instance.OcrBorderWidth = value;
        }

        private void PickOcrColor(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            var dialog = new System.Windows.Forms.ColorDialog();
            // Only an OK result changes anything, so cancelling keeps the previous colour.
            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // Copies the four channels from the WinForms colour into a WPF colour, because the
                // preview brush and the preference both take a WPF Color.
                var selected = System.Windows.Media.Color.FromArgb(dialog.Color.A, dialog.Color.R,
                    dialog.Color.G, dialog.Color.B);
                ocrColorPreview.Background = new System.Windows.Media.SolidColorBrush(selected);
                PreferencesManager.Instance.OcrBorderColor = selected;
            }
        }

        // ================= 标注字体大小 =================
        private void annotationSliderChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Same loading guard as the OCR width slider.
            if (_isLoading) return;
            var value = (int)e.NewValue;
            annotationWidthField.Text = value.ToString();
            PreferencesManager.Instance.AnnotationFontSize = value;
        }

        // ================= 标注颜色 =================
        private void PickAnnotationColor(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            var dialog = new System.Windows.Forms.ColorDialog();
            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                var selected = System.Windows.Media.Color.FromArgb(dialog.Color.A, dialog.Color.R,
                    dialog.Color.G, dialog.Color.B);
                annotationColorPreview.Background = new System.Windows.Media.SolidColorBrush(selected);
                PreferencesManager.Instance.AnnotationFontColor = selected;
            }
        }

        // 开机启动
        private void LaunchSwitchChanged(object sender, RoutedEventArgs e)
        {
            // A null IsChecked counts as disabled.
            var enabled = launchSwitch.IsChecked == true;
            LaunchAtLoginManager.Instance.SetEnabled(enabled);
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            // 不真正销毁，隐藏
            e.Cancel = true;
            Hide();
        }
    }
}
