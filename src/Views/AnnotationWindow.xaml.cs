/*
 * Shows subtitle text in a draggable window styled from PreferencesManager, with a context menu
 * that sets the background's black alpha and checks the matching entry. Callers push text through
 * UpdateSubtitle, which any thread may call, and through UpdateUsage. Hiding the window raises
 * WindowHidden, and preference changes restyle the text until the window closes.
 */
using SubMask.Manager;
using SubMask.Utils;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;

namespace SubMask.Views
{
    public partial class AnnotationWindow : Window
    {
        public event EventHandler WindowHidden;
        private List<MenuItem> _opacityMenuItems;

        public AnnotationWindow()
        {
            InitializeComponent();
            // Sets the initial background only when the context menu is found; otherwise the
            // background stays as the markup defines it.
            InitializeOpacityMenu();
            InitWindow();

            IsVisibleChanged += (s, e) =>
            {
                if (!IsVisible)
                {
                    WindowHidden?.Invoke(this, EventArgs.Empty);
                }
            };

            // 订阅偏好设置变化
            PreferencesManager.Instance.PreferencesChanged += OnPreferencesChanged;
            ApplyPreferences();
        }

        private void InitWindow()
        {
            // 初始位置：屏幕顶部中央
            var screen = SystemParameters.WorkArea;
            // Centres horizontally within the work area's width: a 1920-wide area and an 800-wide
            // window give Left 560; Top is a fixed 200 device-independent units.
            Left = (screen.Width - Width) / 2;
            Top = 200;
        }

        private void OnDragMove(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // DragMove is only valid while the left button is down, otherwise WPF throws.
            if (e.LeftButton == System.Windows.Input.MouseButtonState.Pressed)
            {
                DragMove();
            }
        }

        private void OnPreferencesChanged()
        {
            // Marshals to the UI thread since PreferencesChanged may be raised elsewhere; Invoke
            // runs directly when already on it.
            Dispatcher.Invoke(ApplyPreferences);
        }

        private void ApplyPreferences()
        {
            var p = PreferencesManager.Instance;
            SubtitleText.FontSize = p.AnnotationFontSize;
            SubtitleText.Foreground = new SolidColorBrush(p.AnnotationFontColor);
        }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            // Unsubscribing drops the singleton's reference to this window; Hide alone leaves the
            // subscription in place.
            PreferencesManager.Instance.PreferencesChanged -= OnPreferencesChanged;
        }

        /// <summary>
        /// 更新字幕文本
        /// </summary>
        public void UpdateSubtitle(string text)
        {
            // Off the UI thread the method re-enters itself through Invoke; null text becomes an
            // empty string.
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.Invoke(() => UpdateSubtitle(text));
                return;
            }
            SubtitleText.Text = text ?? "";
        }

        public void UpdateUsage(string text)
        {
            // Writes the control directly, so callers must already be on the UI thread.
            UsageText.Text = text;
        }

        private void InitializeOpacityMenu()
        {
            // Expects the root content to be a Border holding a Grid that owns the ContextMenu;
            // otherwise the list stays null and checkmarks are never updated.
            var grid = (Content as Border)?.Child as Grid;
            if (grid?.ContextMenu == null)
                return;
            _opacityMenuItems = new List<MenuItem>();
            foreach (var item in grid.ContextMenu.Items)
            {
                if (item is MenuItem menuItem)
                {
                    var header = menuItem.Header?.ToString() ?? "";
                    if (
                        header.StartsWith("背景不透明度")
                        || header.Contains("0%")
                        || header.Contains("透明")
                    )
                    {
                        _opacityMenuItems.Add(menuItem);
                    }
                }
            }
            SetBackgroundOpacity(255);
        }

        private void OnOpacity100(object sender, RoutedEventArgs e) => SetBackgroundOpacity(255);

        private void OnOpacity50(object sender, RoutedEventArgs e) => SetBackgroundOpacity(128);

        private void OnOpacity20(object sender, RoutedEventArgs e) => SetBackgroundOpacity(51);

        private void OnOpacity10(object sender, RoutedEventArgs e) => SetBackgroundOpacity(26);

        private void OnOpacity0(object sender, RoutedEventArgs e) => SetBackgroundOpacity(1);

        /// <summary>
        /// Only the border's brush alpha changes, so the subtitle text stays fully opaque; for
        /// example, 128 of 255 is about 50%.
        /// </summary>
        private void SetBackgroundOpacity(byte alpha)
        {
            BackgroundBorder.Background = new SolidColorBrush(
                Color.FromArgb(alpha, 0, 0, 0)
            );
            UpdateOpacityCheck(alpha);
        }

        private void UpdateOpacityCheck(byte alpha)
        {
            if (_opacityMenuItems == null)
                return;
            var alphaLabels = new Dictionary<byte, string>
            {
                { 255, "背景不透明度（100%）" },
                { 128, "背景不透明度（50%）" },
                { 51, "背景不透明度（20%）" },
                { 26, "背景不透明度（10%）" },
                { 1, "0%（透明）" },
            };
            // Items are matched by exact header text, so these labels must equal the menu headers;
            // an alpha not in the table unchecks every item.
            var checkedLabel = alphaLabels.ContainsKey(alpha) ? alphaLabels[alpha] : null;
            foreach (var menuItem in _opacityMenuItems)
            {
                menuItem.IsChecked = menuItem.Header.ToString() == checkedLabel;
            }
        }

        private void OnClose(object sender, RoutedEventArgs e)
        {
            Hide();
        }
    }
}
