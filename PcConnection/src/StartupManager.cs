/*
 * Runs the first instance's startup in order: parse the arguments, load the language, register the
 * IAppRpc callee, create the tray icon, start the background service for startup types 0 and 3,
 * then create and show the main window. It also stores the privacy-agreement flag as a marker file
 * and wraps the board permission check. The tray's Exit item closes the screen link, hides the
 * icon, stops Wi-Fi Direct and shuts the app down. All state is static: StartupType,
 * LanguageCodeText, the tray icon and NotFirstStartup.
 */
using PcConnection.Common;
using PcConnection.Services;
using PcConnection.Views;
using WebPWrapper;
using SharedClass;
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using MessageBox = System.Windows.MessageBox;
using Application = System.Windows.Application;

namespace PcConnection
{



    class StartupManager
    {
        /// <summary>
        /// 启动类型。
        /// </summary>
        public static int StartupType { get; private set; } = -1;

        /// <summary>
        /// 通过测试参数 加载对应的多语言。
        /// </summary>
        public static string LanguageCodeText = null;

        private static NotifyIcon notifyIcon;



        public static void Run(string[] startupArgs)
        {

            ParseStartupArgs(startupArgs);

            MultiLanguageManage.LoadLanguage();

            // Registered before the window exists, so calls from other processes can be served
            // from the start.
            ClientRpcProxy.Instance.Start();

            CreatNotifyIcon();

            // With the default StartupType of -1 (no arguments), the service is not started here.
            if (StartupType == 0 || StartupType == 3)
            {
                OpenPcConnectionService();
            }


            // The main window is created only after the RPC callee, the tray icon and the service
            // start are in place.
            Application.Current.MainWindow = new MainWindow();
            Application.Current.MainWindow.Show();
        }

        /// <summary>
        /// A running service whose pipe is absent is killed, every copy of it, and a fresh one is
        /// started. Start failures are logged.
        /// </summary>
        public static void OpenPcConnectionService()
        {
            var list = Process.GetProcessesByName("PcConnectionService");
            // When no service is running, this goes straight to starting a new one.
            if (list.Length != 0)
            {
                if (File.Exists("\\\\.\\pipe\\IServerRpc-8b1c5b9e"))
                {
                    return;
                }
                else
                {
                    foreach (var item in list)
                    {
                        try
                        {
                            item.Kill();
                        }
                        catch (Exception ex)
                        {
                            Log.Error(ex);
                        }

                    }
                }
            }

            try
            {
                // Launched from the application base folder with no arguments. Process.Start does
                // not wait for the new process.
                Process.Start(AppDomain.CurrentDomain.SetupInformation.ApplicationBase + "PcConnectionService.exe", "");
            }
            catch (Exception ex)
            {
                Log.Error(ex);
            }
        }




        private static void ParseStartupArgs(string[] startupArgs)
        {

            // Exactly one argument sets StartupType. Exactly two, with "test" first, set the
            // language code. Any other argument count leaves both at their defaults.
            if (startupArgs.Length == 0)
                return;
            else if (startupArgs.Length == 1)//参数为开机自启
            {
                // For example, "sh" gives 2, while an unknown value such as "2" leaves StartupType
                // at -1.
                switch (startupArgs[0])
                {
                    case "1":
                        StartupType = 1;
                        break;
                    case "sh":
                        StartupType = 2;
                        break;
                    case "3":
                        StartupType = 3;
                        break;
                    default:
                        break;
                }
            }
            else if (startupArgs.Length == 2 && startupArgs[0] == "test")
            {
                // For example, the arguments "test fr-FR" store "fr-FR".
                LanguageCodeText = startupArgs[1];
            }


        }




        public static bool NotFirstStartup { get; set; }

        public static bool GetPrivacyAgreement()
        {
            // Agreement is recorded only by the existence of a file named PrivacyAgreement under
            // AppPath.AppPrivacyPath. The file's content is never read.
            return File.Exists(AppPath.AppPrivacyPath + "PrivacyAgreement");
        }

        public static void SetPrivacyAgreement(bool isAgree)
        {
            try
            {
                var file = AppPath.AppPrivacyPath + "PrivacyAgreement";
                if (isAgree)
                {
                    // Creates or truncates an empty marker file, while declining deletes it if
                    // present. IO errors are logged, not thrown.
                    File.Create(file).Close();
                }
                else if (File.Exists(file))
                {
                    File.Delete(file);
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex.StackTrace);
            }
        }




        public static void CreatNotifyIcon()
        {
            notifyIcon = new System.Windows.Forms.NotifyIcon();
            notifyIcon.Text = "PC Connection";
            notifyIcon.Icon = GetTrayIcon();
            notifyIcon.Visible = true;
            // Hooked to MouseClick, so a single left click restores and activates the main window.
            notifyIcon.MouseClick += NotifyIcon_MouseDoubleClick;
            notifyIcon.ContextMenuStrip = new ContextMenuStrip();
            // The menu has exactly one item, so Items[0] is the Exit entry.
            notifyIcon.ContextMenuStrip.Items.Add("Exit");
            notifyIcon.ContextMenuStrip.Items[0].Click += ContextMenuStrip_Click;
        }

        private static System.Drawing.Icon GetTrayIcon()
        {
            var iconSource = Application.GetResourceStream(new Uri("pack://application:,,,/PcConnection;component/PC_Connect.ico"));
            System.Drawing.Icon icon = null;
            // A null resource result leaves the tray icon without an image.
            if (iconSource is not null)
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    iconSource.Stream.CopyTo(ms);
                    icon = new Icon(new MemoryStream(ms.ToArray()));
                }
            }
            else
            {
                return null;
            }
            return icon;

        }


        private static void ContextMenuStrip_Click(object sender, EventArgs e)
        {
            // Close(true) kills the viewer at once instead of giving it time to exit.
            PcConnection.ScreenLinkManager.Instance.Close(true);
            notifyIcon.Visible = false;
            RpcService.Instance.GetRpcService<SharedClass.RPC.IServerRpc>().StopWifiDirect();
            // Waits 100 ms after the Wi-Fi Direct stop request before shutting down.
            System.Threading.Tasks.Task.Delay(100).Wait();
            Application.Current.Shutdown();
        }

        private static void NotifyIcon_MouseClick(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (e.Button == System.Windows.Forms.MouseButtons.Right)
            {
                var contextMenu = (System.Windows.Controls.ContextMenu)Application.Current.FindResource("NotifyIconMenu");
                contextMenu.IsOpen = true;
            }
        }
        private static void NotifyIcon_MouseDoubleClick(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (e.Button == System.Windows.Forms.MouseButtons.Left)
            {
                // Restores the window to its default state, then activates it.
                MainWindowStateManager.Instance.SetMainWindowState(MainWindowStateManager.State.Default);
                Application.Current.MainWindow.Activate();
            }
        }






        public static bool GetPermission()
        {
            // The only gate MainWindow checks. Any WMI error counts as denied.
            return BeldaFen.SecurePermission.CheckPermission();
        }



    }
}
