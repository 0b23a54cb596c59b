namespace SubMask.Utils
{
    public static class AppConfig
    {
        public const string AppName = "字幕学";
        public const string Version = "v1.0";

        public const string WebSiteUrl = "https://www.app.example";
        /// <summary>
        /// Request paths are appended with a leading slash, so with this trailing slash URLs
        /// contain a double slash.
        /// </summary>
        public const string BaseUrl = "https://api.app.example/";
        
        // 免费用户单词遮罩限制
        public static int FreeWordLimit { get; set; } = 50;
    }
}
