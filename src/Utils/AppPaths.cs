/*
 * Resolves the application's folders and files relative to its base directory. Tessdata, Txt and
 * Assets sit directly under that directory, and GetTxt and GetAsset join a file name onto the Txt
 * or Assets folder without checking that the file exists.
 */
using System;
using System.IO;

namespace SubMask.Utils
{
    public static class AppPaths
    {
        // 程序根目录
        public static string BaseDir => AppContext.BaseDirectory;

        #region 目录定义

        // Tesseract 数据目录
        public static string Tessdata => Path.Combine(BaseDir, "Tessdata");

        // 文本配置目录
        public static string Txt => Path.Combine(BaseDir, "Txt");

        // 资源目录
        public static string Assets => Path.Combine(BaseDir, "Assets");

        #endregion

        #region 文件定义

        // 获取文本文件
        public static string GetTxt(string name)
        {
            return Path.Combine(Txt, name);
        }

        // 获取资源文件
        public static string GetAsset(string name)
        {
            return Path.Combine(Assets, name);
        }

        #endregion
    }
}
