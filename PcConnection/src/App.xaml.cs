/*
 * Starts the WPF application as a single instance, using a named mutex. When running elevated, it
 * first asks the server RPC to relaunch the app with low privileges, and shuts down if that
 * succeeds. The process that creates the mutex hands its arguments to StartupManager.Run and hooks
 * Exit. A later launch with no arguments asks the running instance, over the app RPC, to activate
 * its window. Any later launch then shuts itself down.
 */
using SharedClass;
using System;
using System.IO;
using System.Reflection;
using System.Security.Principal;
using System.Threading;
using System.Windows;
using System.Windows.Threading;

namespace PcConnection
{
    /// <summary>
    /// App.xaml 的交互逻辑
    /// </summary>
    public partial class App : System.Windows.Application
    {
        /// <summary>
        /// MainWindow raises this with true each time the main window is activated.
        /// </summary>
        public static Action<bool> MainWindowActivatedChanged { get; set; }

        public App()
        {
            try
            {
                DispatcherUnhandledException += App_DispatcherUnhandledException;
                // Sets the working directory to the assembly's folder so that relative paths
                // resolve there. Any failure in this constructor is ignored.
                Directory.SetCurrentDirectory(System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location));
            }
            catch
            {

            }
        }
        private void App_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            // This only logs the stack trace. e.Handled is not set, so the exception still goes on
            // to WPF's default handling.
            Log.Error(string.Format("[APP]unhandled exception:{0}", e.Exception.StackTrace));
        }
        protected override void OnStartup(StartupEventArgs e)
        {
            var principal = new WindowsPrincipal(WindowsIdentity.GetCurrent());
            if (principal.IsInRole(WindowsBuiltInRole.Administrator))
            {
                var res = RpcService.Instance.GetRpcService<SharedClass.RPC.IServerRpc>().RequestStartWithLowPrivileges();
                if (res != null && res.IsSuccess)
                {
                    System.Windows.Application.Current.Shutdown();
                    singleMutex?.Dispose();
                    return;
                }
            }
            // True only when this call created the mutex, and with it ownership of the mutex.
            if (GetMutex("34b0b8a1-a411-4b35-b3a3-ffa5ec71e7a1"))
            {
                StartupManager.Run(e.Args);
                base.OnStartup(e);
                Exit += App_Exit;
            }
            else
            {
                if (e.Args.Length == 0) //单例模式，点击没有任何参数时，激活已有实例
                {
                    RpcService.Instance.GetRpcService<SharedClass.RPC.IAppRpc>().ActivateClient();
                }
                System.Windows.Application.Current.Shutdown();
            }
        }

        private void App_Exit(object sender, ExitEventArgs e)
        {
            // Unless NotFirstStartup is set, this releases the single-instance mutex so that a new
            // launch can become the first instance, logs, and then kills the process outright.
            if (!StartupManager.NotFirstStartup)
            {
                singleMutex.ReleaseMutex();
                Log.Info("Main program exit!");
                System.Diagnostics.Process.GetCurrentProcess().Kill();
            }
        }

        private static Mutex singleMutex;

        public static bool GetMutex(string name)
        {
            // initiallyOwned is true, so this thread owns the mutex only when result reports that
            // it was newly created. The static field keeps the mutex referenced for the life of
            // the process.
            singleMutex = new Mutex(true, name, out bool result);
            return result;
        }

    }
}
