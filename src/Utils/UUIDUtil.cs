/*
 * Returns a per-install id kept in application Settings. The first call takes the registry
 * MachineGuid, or a random lowercase GUID if that cannot be read, and saves it. Later calls return
 * the stored value.
 */
using System;
using Microsoft.Win32;
using SubMask.Properties;

namespace SubMask.Utils
{
    public static class UUIDUtil
    {
        // 存储 key
        private const string KEY = "rallatra_uuid";

        public static string GetUUID()
        {
            // 优先读取本地
            var uuid = LoadFromLocal();

            if (!string.IsNullOrEmpty(uuid))
                return uuid;

            // 获取设备唯一 UUID
            uuid = GetMachineGuid();

            // Once saved, even the random fallback stays fixed for later calls, as long as the
            // setting persists.
            if (string.IsNullOrEmpty(uuid))
                uuid = Guid.NewGuid().ToString().ToLower();

            SaveToLocal(uuid);

            return uuid;
        }

        // 从本地读取 UUID
        private static string LoadFromLocal()
        {
            return Settings.Default[KEY]?.ToString();
        }

        // 保存 UUID 到本地
        private static void SaveToLocal(string uuid)
        {
            Settings.Default[KEY] = uuid;
            Settings.Default.Save();
        }

        // 获取设备唯一 UUID
        private static string GetMachineGuid()
        {
            try
            {
                using var key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Cryptography");

                // A missing key, a missing value or any registry error gives null, so GetUUID uses
                // its fallback.
                if (key == null)
                    return null;

                var value = key.GetValue("MachineGuid")?.ToString();

                return value?.ToLower();
            }
            catch
            {
                return null;
            }
        }
    }
}
