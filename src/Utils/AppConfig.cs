namespace SubMask.Utils
{
    public static class AppConfig
    {
        public const string AppName = "字幕学";
        public const string Version = "v1.0";

        public const string WebSiteUrl = "https://www.app.example";
        /// <summary>
        /// Read from SUBMASK_API_URL, else the real host; no trailing slash, since request paths
        /// are appended with a leading slash.
        /// </summary>
        public static string BaseUrl =>
            System.Environment.GetEnvironmentVariable("SUBMASK_API_URL") ?? "https://api.app.example";
        
        // 免费用户单词遮罩限制
        public static int FreeWordLimit { get; set; } = 50;
    }
}
