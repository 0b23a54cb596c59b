using SubMask.Service;
using SubMask.Utils;
using System;
using System.Threading.Tasks;
using System.Windows;

namespace SubMask
{
    public partial class App : Application
    {
        private Manager.TrayManager _trayManager;

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            // The tray is created before anything else so the app has its only visible entry point
            // even if the later loads fail or stall.
            _trayManager = new Manager.TrayManager();
            _trayManager.Init();

            // 触发偏好设置单例初始化（应用启动时加载设置）
            _ = Manager.PreferencesManager.Instance;

            // 启动网络监控
            NetworkMonitor.Start();
            NetworkMonitor.NetworkChanged += isOnline =>
            {
                UserHandler.Instance.NetStatus = isOnline;
            };

            // 后台异步获取应用配置（不阻塞主线程）
            _ = Task.Run(async () =>
            {
                // These run in sequence on a pool thread; each catches and logs its own failure,
                // so one that fails does not skip the rest.
                await ApiService.LoadUserData();
                await ApiService.LoadConfigData();
                await ApiService.LoadLicenseData();
            });
        }

        protected override void OnExit(ExitEventArgs e)
        {
            _trayManager?.Dispose();
            base.OnExit(e);
        }
    }
}
