/*
 * Reads and writes one value, named after AppConfig.AppName, under the current user's Run key.
 */
using System;
using Microsoft.Win32;
using SubMask.Utils;

namespace SubMask.Manager
{
    /// <summary>
    /// Launch at login: the program's path as a value under
    /// HKCU\Software\Microsoft\Windows\CurrentVersion\Run.
    /// </summary>
    public class LaunchAtLoginManager
    {
        private const string RunKey = @"Software\Microsoft\Windows\CurrentVersion\Run";

        // 单例
        public static LaunchAtLoginManager Instance => _instance.Value;

        private LaunchAtLoginManager() { }

        // 是否已开机启动
        public bool IsEnabled()
        {
            using var key = Registry.CurrentUser.OpenSubKey(RunKey);
            // Only the value's presence counts; its path is not compared with the running program.
            return key?.GetValue(AppConfig.AppName) != null;
        }

        // 开启或关闭开机启动
        public void SetEnabled(bool enabled)
        {
            using var key = Registry.CurrentUser.CreateSubKey(RunKey);
            // The path is quoted so it still starts from a folder whose name has spaces.
            if (enabled)
                key.SetValue(AppConfig.AppName, $"\"{Environment.ProcessPath}\"");
            else
                key.DeleteValue(AppConfig.AppName, false);
        }

        // 单例
        private static readonly Lazy<LaunchAtLoginManager> _instance = new(() => new LaunchAtLoginManager());
    }
}
