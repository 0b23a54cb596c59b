/*
 * Every property get reads Settings.Default directly, and every set writes the setting, saves and
 * then raises PreferencesChanged, so handlers see the new value; assigning an unchanged value
 * still saves and raises. Colors are kept as strings: a setter stores Color.ToString(), such as
 * #FFFF0000 for red, which the getter parses back with ColorConverter.
 */
using System;
using System.Windows.Media;
using SubMask.Models;
using SubMask.Properties;

namespace SubMask.Manager
{
    /// <summary>
    /// User preferences, read from and saved to the settings; every change raises
    /// PreferencesChanged so open windows apply it at once.
    /// </summary>
    public class PreferencesManager
    {
        // 单例
        public static PreferencesManager Instance => _instance.Value;

        private PreferencesManager() { }

        // 偏好设置变化
        public event Action PreferencesChanged;

        // 单词等级遮罩
        public WordLevelMask Mask
        {
            // The int is cast as stored, so the default 127 gives all seven levels.
            get => (WordLevelMask)Settings.Default.mask;
            set { Settings.Default.mask = (int)value; Save(); }
        }

        // OCR 边框宽度
        public int OcrBorderWidth
        {
            get => Settings.Default.ocr_border_width;
            set { Settings.Default.ocr_border_width = value; Save(); }
        }

        // OCR 边框颜色
        public Color OcrBorderColor
        {
            // A stored string that ColorConverter cannot parse makes this getter throw.
            get => (Color)ColorConverter.ConvertFromString(Settings.Default.ocr_border_color);
            set { Settings.Default.ocr_border_color = value.ToString(); Save(); }
        }

        // 标注字体大小
        public int AnnotationFontSize
        {
            get => Settings.Default.annotation_font_size;
            set { Settings.Default.annotation_font_size = value; Save(); }
        }

        // 标注字体颜色
        public Color AnnotationFontColor
        {
            get => (Color)ColorConverter.ConvertFromString(Settings.Default.annotation_font_color);
            set { Settings.Default.annotation_font_color = value.ToString(); Save(); }
        }

        // 保存并通知
        private void Save()
        {
            Settings.Default.Save();
            PreferencesChanged?.Invoke();
        }

        // 单例
        private static readonly Lazy<PreferencesManager> _instance = new(() => new PreferencesManager());
    }
}
