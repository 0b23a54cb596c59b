/*
 * Each property is backed by ApplicationSettingsBase's indexer, and DefaultSettingValue supplies
 * its value until another is saved. Default is one synchronized instance shared across the
 * program, so every manager sees the same values and a Save from any of them writes every setting,
 * including ones another caller changed but did not save.
 */
using System.Configuration;

namespace SubMask.Properties
{
    // 用户设置（保存在 user.config），键名即属性名
    internal sealed class Settings : ApplicationSettingsBase
    {
        /// <summary>
        /// Synchronized returns a SettingsBase with synchronized access, hence the cast.
        /// </summary>
        public static Settings Default { get; } = (Settings)Synchronized(new Settings());

        // 设备 UUID
        [UserScopedSetting, DefaultSettingValue("")]
        public string rallatra_uuid
        {
            get => (string)this[nameof(rallatra_uuid)];
            set => this[nameof(rallatra_uuid)] = value;
        }

        // 免费版每日单词上限（后端配置，0 表示使用 AppConfig.FreeWordLimit）
        [UserScopedSetting, DefaultSettingValue("0")]
        public int free_daily_words
        {
            // Written by ApiService on each config load, so a backend value of 0 also falls back.
            get => (int)this[nameof(free_daily_words)];
            set => this[nameof(free_daily_words)] = value;
        }

        // 单词等级遮罩
        [UserScopedSetting, DefaultSettingValue("127")]
        public int mask
        {
            // 127 sets all seven WordLevelMask bits, so every level is annotated by default.
            get => (int)this[nameof(mask)];
            set => this[nameof(mask)] = value;
        }

        // OCR 边框宽度
        [UserScopedSetting, DefaultSettingValue("2")]
        public int ocr_border_width
        {
            get => (int)this[nameof(ocr_border_width)];
            set => this[nameof(ocr_border_width)] = value;
        }

        // OCR 边框颜色
        [UserScopedSetting, DefaultSettingValue("#FFFF0000")]
        public string ocr_border_color
        {
            get => (string)this[nameof(ocr_border_color)];
            set => this[nameof(ocr_border_color)] = value;
        }

        // 标注字体大小
        [UserScopedSetting, DefaultSettingValue("20")]
        public int annotation_font_size
        {
            get => (int)this[nameof(annotation_font_size)];
            set => this[nameof(annotation_font_size)] = value;
        }

        // 标注字体颜色
        [UserScopedSetting, DefaultSettingValue("#FFFFFFFF")]
        public string annotation_font_color
        {
            get => (string)this[nameof(annotation_font_color)];
            set => this[nameof(annotation_font_color)] = value;
        }

        // 授权（JSON）
        [UserScopedSetting, DefaultSettingValue("")]
        public string license
        {
            get => (string)this[nameof(license)];
            set => this[nameof(license)] = value;
        }

        // 今日已注释单词的日期
        [UserScopedSetting, DefaultSettingValue("")]
        public string daily_words_date
        {
            // Compared as a yyyy-MM-dd string with today's local date; any other value makes the
            // stored words count as none.
            get => (string)this[nameof(daily_words_date)];
            set => this[nameof(daily_words_date)] = value;
        }

        // 今日已注释的单词，逗号分隔
        [UserScopedSetting, DefaultSettingValue("")]
        public string daily_words
        {
            get => (string)this[nameof(daily_words)];
            set => this[nameof(daily_words)] = value;
        }
    }
}
