using System;
using System.Net.NetworkInformation;

namespace SubMask.Service
{
    /// <summary>
    /// Watches network availability. App subscribes right after Start() returns, so a handler
    /// added once started is called with the current state at once, then on every change.
    /// </summary>
    public static class NetworkMonitor
    {
        private static bool _started;
        private static Action<bool> _networkChanged;

        // 网络状态变化（true 为在线）
        public static event Action<bool> NetworkChanged
        {
            add
            {
                _networkChanged += value;
                if (_started)
                    value(NetworkInterface.GetIsNetworkAvailable());
            }
            remove => _networkChanged -= value;
        }

        // 开始监控
        public static void Start()
        {
            if (_started) return;
            _started = true;
            NetworkChange.NetworkAvailabilityChanged += (s, e) => _networkChanged?.Invoke(e.IsAvailable);
        }
    }
}
