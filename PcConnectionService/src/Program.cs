/*
 * Starts the background service. It switches the working directory to the program folder and quits
 * with a log line when Worker.GetMutex returns false. Otherwise it initializes the Wi-Fi Direct
 * service and registers the services as singletons with Worker as the hosted service, then runs
 * the host.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using PcConnectionService.GATT;
using PcConnectionService.P2P;
using SharedClass;

namespace PcConnectionService
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            //AppPath 以当前目录为根，读取前先切到程序所在目录(隐私协议标记、Update 目录都挂在它下面)
            Directory.SetCurrentDirectory(AppContext.BaseDirectory);
            // Checked before Init and the host build, so a second instance starts nothing.
            if (!Worker.GetMutex())
            {
                Log.Info("PcConnectionService is already running.");
                return;
            }
            //发布者、网络监视与开关GO的循环
            WiFiDirectService.Instance.Init();

            var host = Host.CreateDefaultBuilder(args)
                .ConfigureServices(services =>
                {
                    services.AddSingleton<GattService>();
                    services.AddSingleton<ServerRpcProxy>();
                    services.AddSingleton<UsbShareService>();
                    services.AddSingleton<UpdateService>();
                    services.AddSingleton<SessionService>();
                    services.AddHostedService<Worker>();
                })
                .Build();
            //SessionService 只靠构造函数挂上 SessionEnding，没有别的类要它，在这里建出来
            host.Services.GetRequiredService<SessionService>();
            // Blocks until the host shuts down.
            host.Run();
        }
    }
}
