/*
 * Builds a device id by hashing a hardware identifier together with the app domain's friendly name
 * using SHA-256, and reports basic OS information. The hardware identifier comes from the WMI
 * product UUID. If that is unavailable it falls back to the registry MachineGuid, and finally to a
 * random GUID.
 */
using System.Linq;
using System;
using System.Security.Cryptography;
using System.Text;
using System.Management;
using Microsoft.Win32;

namespace SubMask.Utils
{
    public static class DeviceUtil
    {
        public static string GetDeviceId()
        {
            // The two parts are joined with no separator and then hashed, giving 64 lowercase hex
            // characters, so the same machine and app name always give the same id.
            string hardwareUUID = GetHardwareUUID();
            string appId = GetAppId();

            // 拼接并 SHA256 加密
            return Sha256(hardwareUUID + appId);
        }

        // 获取 Windows 硬件 UUID
        public static string GetHardwareUUID()
        {
            // WMI errors are swallowed so the registry fallback can still run; if both lookups
            // fail, each call returns a new random GUID, so GetDeviceId then gives a different
            // result on every call.
            try
            {
                using var mos = new ManagementObjectSearcher("SELECT UUID FROM Win32_ComputerSystemProduct");
                foreach (ManagementObject obj in mos.Get())
                {
                    string uuid = obj["UUID"]?.ToString();
                    // The first product row with a non-empty UUID wins, and lowercasing means
                    // differences in letter case cannot change the hash.
                    if (!string.IsNullOrEmpty(uuid))
                        return uuid.ToLower();
                }
            }
            catch
            {
                // ignore
            }

            // 兜底方案：Windows 注册表 MachineGuid
            try
            {
                using var key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Cryptography");
                var guid = key?.GetValue("MachineGuid")?.ToString();
                if (!string.IsNullOrEmpty(guid))
                    return guid.ToLower();
            }
            catch
            {
                // ignore
            }

            // 最终兜底
            return Guid.NewGuid().ToString().ToLower();
        }

        // 包名/AppId
        private static string GetAppId()
        {
            return AppDomain.CurrentDomain.FriendlyName;
        }

        // 通用 SHA256 方法
        public static string Sha256(string input)
        {
            using var sha256 = SHA256.Create();
            byte[] bytes = Encoding.UTF8.GetBytes(input);
            // Each of the 32 hash bytes becomes two lowercase hex digits.
            return string.Concat(sha256.ComputeHash(bytes).Select(b => b.ToString("x2")));
        }

        // OS 版本
        public static string GetOSVersion()
        {
            Version v = System.Environment.OSVersion.Version;
            // The revision number is dropped, leaving Major.Minor.Build.
            return $"{v.Major}.{v.Minor}.{v.Build}";
        }

        // OS 完整版本字符串
        public static string GetOSVersionFull()
        {
            return System.Environment.OSVersion.VersionString;
        }

        // OS 类型
        public static string GetOSName()
        {
            return "Windows";
        }
    }
}
