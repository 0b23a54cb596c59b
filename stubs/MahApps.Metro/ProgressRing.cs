// 替身：MahApps.Metro 的 ProgressRing，仅供 UpgradeWindow.xaml 使用。
// IsActive 为 true 时显示为不确定进度条（持续滚动）。
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://metro.mahapps.com/winfx/xaml/controls", "MahApps.Metro.Controls")]

namespace MahApps.Metro.Controls
{
    /// <summary>
    /// Draws a ProgressBar here, not the spinning ring MahApps shows.
    /// </summary>
    public class ProgressRing : ProgressBar
    {
        public static readonly DependencyProperty IsActiveProperty = DependencyProperty.Register(
            nameof(IsActive), typeof(bool), typeof(ProgressRing),
            new PropertyMetadata(false, (d, e) => ((ProgressRing)d).IsIndeterminate = (bool)e.NewValue));

        // 是否转动
        public bool IsActive
        {
            get => (bool)GetValue(IsActiveProperty);
            set => SetValue(IsActiveProperty, value);
        }
    }
}
