/*
 * An xUnit collection fixture: tests in the backend collection share one ApiServer app, started
 * before them by InitializeAsync and disposed after them.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Xunit;

// 测试共用一份用户设置和环境变量，不并行
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SubMask.Tests
{
    // 在本机空闲端口上启动后端替身，并让 AppConfig.BaseUrl 指向它
    public class Backend : IAsyncLifetime
    {
        private WebApplication _app;

        public string Url { get; private set; }

        public async Task InitializeAsync()
        {
            // Port 0 lets the OS pick a free port; after StartAsync, Urls holds the bound address.
            _app = ApiServer.Program.Build(["--urls", "http://127.0.0.1:0"]);
            await _app.StartAsync();
            Url = _app.Urls.First();
            Environment.SetEnvironmentVariable("SUBMASK_API_URL", Url);
        }

        public async Task DisposeAsync() => await _app.DisposeAsync();
    }

    [CollectionDefinition("backend")]
    public class BackendCollection : ICollectionFixture<Backend> { }
}
