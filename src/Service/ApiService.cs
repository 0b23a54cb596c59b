/*
 * Each loader sends a GET through ApiClient to AppConfig.BaseUrl plus a path, the user and licence
 * ones passing this device's uuid and deviceId, and acts only when the body's Code is 200. Results
 * go to three places: UserHandler for user and config, the settings for the free daily limit, and
 * LicenseManager.SaveLicense for the licence, which raises LicenseSaved.
 */
using System;
using System.Threading.Tasks;
using SubMask.Manager;
using SubMask.Models;
using SubMask.Properties;
using SubMask.Utils;

namespace SubMask.Service
{
    /// <summary>
    /// Startup loads from the backend. Each method catches and logs its own failure, so an
    /// offline start does not skip the loads after it.
    /// </summary>
    public static class ApiService
    {
        // 注册设备并获取用户信息
        public static async Task LoadUserData()
        {
            try
            {
                var response = await ApiClient.GetAsync<ApiResponse<UserModel>>(
                    AppConfig.BaseUrl + "/user/info", DeviceParameters());
                if (response?.Code == 200)
                {
                    UserHandler.Instance.User = response.Data;
                }
            }
            catch (Exception ex)
            {
                // Only logged; the user held by UserHandler is left unchanged.
                Console.WriteLine(ex);
            }
        }

        // 获取应用配置
        public static async Task LoadConfigData()
        {
            try
            {
                var response = await ApiClient.GetAsync<ApiResponse<ConfigModel>>(
                    AppConfig.BaseUrl + "/config", null);
                if (response?.Code == 200 && response.Data != null)
                {
                    UserHandler.Instance.ConfigModel = response.Data;
                    // 免费版每日单词上限
                    Settings.Default.free_daily_words = response.Data.FreeDailyWords;
                    // Any valid answer overwrites the saved limit, so a FreeDailyWords of 0
                    // returns AnnotationManager to AppConfig.FreeWordLimit.
                    Settings.Default.Save();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        // 获取授权
        public static async Task LoadLicenseData()
        {
            try
            {
                var response = await ApiClient.GetAsync<ApiResponse<LicenseModel>>(
                    AppConfig.BaseUrl + "/user/license", DeviceParameters());
                if (response?.Code == 200 && response.Data != null)
                {
                    LicenseManager.Instance.SaveLicense(response.Data);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        /// <summary>
        /// Built fresh on each call; ApiClient turns its two properties into the uuid and deviceId
        /// query parameters.
        /// </summary>
        private static object DeviceParameters() => new
        {
            uuid = UUIDUtil.GetUUID(),
            deviceId = DeviceUtil.GetDeviceId()
        };
    }
}
