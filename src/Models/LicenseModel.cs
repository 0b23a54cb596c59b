namespace SubMask.Models
{
    // 授权：Sign 为后端对 Uuid + DeviceId 的 RSA 签名
    public class LicenseModel
    {
        public string Uuid { get; set; }

        public string DeviceId { get; set; }

        public string Sign { get; set; }
    }
}
