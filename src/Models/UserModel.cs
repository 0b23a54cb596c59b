/*
 * Filled from /user/info and stored in UserHandler.Instance.User by ApiService.
 */
namespace SubMask.Models
{
    // 用户（设备）信息
    public class UserModel
    {
        public string Uuid { get; set; }

        public string DeviceId { get; set; }
    }
}
