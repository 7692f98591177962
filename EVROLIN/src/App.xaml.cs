using System;
using System.Windows;
using SharedClass;

namespace EVROLIN
{
    /// <summary>
    /// Started by PcConnection as SL.exe "&lt;1|2&gt; &lt;ip&gt; &lt;port&gt;" (1 = network, 2 = ADB); the window
    /// comes later, when the phone's video arrives.
    /// </summary>
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            Log.Info("SL start: " + string.Join(" ", e.Args));
            // The arguments arrive as one quoted string or as separate words; an optional fourth
            // word is the ADB serial.
            var args = string.Join(" ", e.Args).Split(' ', StringSplitOptions.RemoveEmptyEntries);
            AppSettings.ConnectionType = (ConnectionType)int.Parse(args[0]);
            AppSettings.RemoteIp = args[1];
            AppSettings.Port = int.Parse(args[2]);
            AppSettings.AdbSerial = args.Length > 3 ? args[3] : string.Empty;

            Bootstrapper.Init();
            CastLanguage.Init();
            CastDispatcher.Instance.Run();
        }

        protected override void OnExit(ExitEventArgs e)
        {
            CastClipboard.Instance.Dispose();
            ProcessCallServerProxy.Instance.Close();
            base.OnExit(e);
        }
    }

    public enum ConnectionType
    {
        Network = 1,
        ADB = 2,
    }

    /// <summary>
    /// The session given on the command line.
    /// </summary>
    public static class AppSettings
    {
        public static ConnectionType ConnectionType { get; set; }
        public static string RemoteIp { get; set; }
        public static int Port { get; set; }
        public static string AdbSerial { get; set; }
    }
}
