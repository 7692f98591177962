/*
 * Hosted service that drives the app from two timers; ExecuteAsync does no work. Every 5 s it runs
 * the update check and the advertising task, and every second it reads the Wi-Fi radio state. The
 * service restarts itself when the radio leaves Off, or when a 5-second tick comes over a minute
 * after the previous one. GetMutex creates a named mutex and reports whether this process created
 * it. A restart releases the mutex before launching the new process, so that process can take it.
 */
using Microsoft.Extensions.Hosting;
using PcConnectionService.P2P;
using SharedClass;
using System.Diagnostics;
using Windows.Devices.Radios;

namespace PcConnectionService
{
    public class Worker : BackgroundService
    {

        private readonly IHostApplicationLifetime hostApplicationLifetime;
        private ServerRpcProxy serverRpcProxy;
        private readonly UsbShareService usbShareService;
        private UpdateService updateService; 
        private readonly System.Threading.Timer timer;
        private readonly System.Threading.Timer networkTimer; 
         

        /// <summary>
        /// Time of the last main tick; a gap above one minute before the next tick triggers a
        /// restart.
        /// </summary>
        private DateTime lastTime;

        public Worker(ServerRpcProxy _serverRpcProxy,
            UsbShareService _usbShareService, UpdateService _updateService, IHostApplicationLifetime _hostApplicationLifetime)
        {
            serverRpcProxy = _serverRpcProxy;
            this.usbShareService = _usbShareService;
            this.hostApplicationLifetime = _hostApplicationLifetime;
            updateService = _updateService;
            lastTime=DateTime.Now;
            timer = new System.Threading.Timer(OnTimer, null, 5*1000, 5*1000);
            // First radio check after 3 s, then every second; the main timer starts after 5 s.
            networkTimer = new System.Threading.Timer(OnNetworkTimer, null, 3*1000, 1000);//1秒检测一次wifi状态
        }

        private RadioState lastState = RadioState.On;
        /// <summary>
        /// Returns the state of the first WiFi radio found. With no WiFi radio it reports On, which
        /// never triggers a restart.
        /// </summary>
        async Task<RadioState> GetWIfiState()
        {
            var radios = await Radio.GetRadiosAsync();
            foreach (var radio in radios)//获取无线网卡的radio
            {
                if (radio.Kind == RadioKind.WiFi)
                {
                    return radio.State;
                }
            }
            return RadioState.On;
        }
        private void OnNetworkTimer(object o)
        {
            
            // Blocks the timer thread on the async radio query.
            var state = GetWIfiState().ConfigureAwait(false).GetAwaiter().GetResult();
            // Restarts only on a change away from Off: e.g. Off then On restarts, while On then
            // Off just records Off.
            if (state != lastState && lastState == RadioState.Off)
            {
                Log.Info("Network state changed, restart service...");
                RestartService();
            }
            lastState = state;
        }
    
        private void OnTimer(object o)
        {
            updateService.RunUpdate();
            serverRpcProxy.DoTimedTask();
             //因为所有模块都运行在这一个线程，所以若某些模块Block线程时间太长，就需要将整个应用重启了
            if ((DateTime.Now - lastTime).TotalMinutes>1)
            {
                RestartService();
            }
            lastTime = DateTime.Now;
        }
        void RestartService()
        {
            Log.Info("Restart=================================================================");
            // The fixed install path is preferred. Otherwise the running assembly path with .dll
            // replaced by .exe is used, and if neither file exists no restart happens.
            string p= @"C:\Users\Public\App\PcConnection\PcConnectionService.exe";
            if (!File.Exists(p))
            {
                p = System.Reflection.Assembly.GetExecutingAssembly().Location.Replace(".dll", ".exe");
            }
            if (!File.Exists(p))
            {
                Log.Warning("cannot restart:"+p);
                return;
            }
            RpcService.Instance.Dispose();

            Log.Info("Restart:" + p);
            hostApplicationLifetime.StopApplication();
            // The mutex is released before Process.Start, so the new process's GetMutex can report
            // it as the only instance.
            ReleaseMutex();
            Process.Start(p);
            Log.Info("service stop!");
        }
        public override void Dispose()
        {
            timer.Dispose();
            networkTimer.Dispose();
            base.Dispose();
        }
        public override Task StopAsync(CancellationToken cancellationToken)
        {
            Log.Info("service stop!");
            // Disposes the shared Wi-Fi Direct service and frees the single-instance mutex on
            // every host stop, including the one a restart requests.
            WiFiDirectService.Instance.Dispose();
            ReleaseMutex();
            return base.StopAsync(cancellationToken);
        }

        protected override async Task ExecuteAsync(CancellationToken stoppingToken)
        {
        }



        static System.Threading.Mutex singleMutex;
        static void ReleaseMutex()
        {
            singleMutex?.Dispose();
            singleMutex = null;
        }
        public static bool GetMutex()
        {
            // initiallyOwned true takes the mutex on creation. onlyInstance is false when the name
            // already existed in another process.
            singleMutex = new System.Threading.Mutex(true, "e04e56b3-95e3-4fa2-b708-35192f7ad918", out bool onlyInstance);
            return onlyInstance;
        }
    }

}
