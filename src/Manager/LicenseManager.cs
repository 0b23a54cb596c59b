using System;
using System.Text.Json;
using SubMask.Models;
using SubMask.Properties;
using SubMask.Utils;

namespace SubMask.Manager
{
    /// <summary>
    /// Stores the licence from the backend and tells whether it makes this device Pro: only a
    /// licence for this UUID and device id, signed by the backend's key.
    /// </summary>
    public class LicenseManager
    {
        // 单例
        public static LicenseManager Instance => _instance.Value;

        private LicenseManager() { }

        // 授权已保存（可能在非 UI 线程触发）
        public event Action LicenseSaved;

        // 保存授权
        public void SaveLicense(LicenseModel license)
        {
            Settings.Default.license = JsonSerializer.Serialize(license);
            Settings.Default.Save();
            LicenseSaved?.Invoke();
        }

        // 是否专业版
        public bool IsPro()
        {
            var license = LoadLicense();
            if (license == null)
                return false;

            // 授权必须属于本机
            if (license.Uuid != UUIDUtil.GetUUID() || license.DeviceId != DeviceUtil.GetDeviceId())
                return false;

            // 验签
            return RsaVerifier.Verify(license.Uuid + license.DeviceId, license.Sign);
        }

        // 读取本地授权，没有或损坏时返回 null
        private static LicenseModel LoadLicense()
        {
            var json = Settings.Default.license;
            if (string.IsNullOrEmpty(json))
                return null;

            try
            {
                return JsonSerializer.Deserialize<LicenseModel>(json);
            }
            catch (JsonException)
            {
                return null;
            }
        }

        // 单例
        private static readonly Lazy<LicenseManager> _instance = new(() => new LicenseManager());
    }
}
