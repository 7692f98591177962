/*
 * Drives startup and the main window's commands. If the privacy agreement was accepted before, it
 * goes straight to the connection setup; otherwise it shows the agreement page and waits for
 * Navigator.PrivacyAgreementComplete to be called. When the agreement completes, it subscribes to
 * radio state changes, starts RadioManager and opens the BLE connect page. The commands show a
 * fixed message, open a dialog, and launch an external program.
 */
using PcConnection.Common;
using PcConnection.Views;
using SharedClass;
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Input;

namespace PcConnection.ViewModels
{
    class MainViewModel
    {
        public INavigationFrame Navigator { get; set; }

        public MainViewModel()
        {
            Navigator = DIService.GetService<INavigationFrame>();
            // The callback is set before the agreement check, so the agreement page can invoke it
            // later.
            Navigator.PrivacyAgreementComplete = PrivacyAgreementComplete;

            if (StartupManager.GetPrivacyAgreement())
            {
                // Returning here skips the window-state change and the agreement page.
                AgreementPage.IsAgreeing = true;
                PrivacyAgreementComplete();
                return;
            }

            MainWindowStateManager.Instance.SetMainWindowState(MainWindowStateManager.State.Normal);
            Navigator.Navigation<AgreementPage>();
        }

        private void PrivacyAgreementComplete()
        {
            AgreementPage.IsAgreeing = true;
            //If the bluetooth or wifi is off while starting this program, continue starting.
            ConnectCore.RadioManager.Instance.WiFiStateChanged += Instance_WiFiStateChanged;
            // One handler serves both radios, so turning off either Wi‑Fi or Bluetooth shows the
            // same message.
            ConnectCore.RadioManager.Instance.BluetoothStateChanged += Instance_WiFiStateChanged;
            // Turns both radios on and starts watching them; not awaited, so startup goes on.
            ConnectCore.RadioManager.Instance.InitAsync();
            Navigator.Navigation<BleConnectView>();
        }

        private void Instance_WiFiStateChanged(bool isOpen)
        {
            if (!isOpen)
            {
                MessageBoxSingle.Show(MultiLanguageManage.GetString("CloseWiFiBleMessageText", "PC Connection"));
            }
        }

        public ICommand CheckUpdatesCommand
        {
            // Each read of the property builds a new RelayCommand.
            get => new RelayCommand(() =>
            {
                // This shows a localized "latest version" message and nothing else.
                MessageBoxSingle.Show(MultiLanguageManage.GetString("LatestVersionMessageBoxText"), MessageBoxImage.Information);
            });
        }

        public ICommand OpenWebpageCommand
        {
            get => new RelayCommand(() =>
            {
                // This opens TestAdbView modally; ShowDialog blocks until the dialog closes.
                new TestAdbView().ShowDialog();
            });
        }

        public ICommand InstantTransferCommand
        {
            get => new RelayCommand(() =>
            {
                // The InstantTransfer folder and InstantTransfer.exe must both exist under the app
                // directory, or a message is shown and nothing is launched.
                if (!Directory.Exists(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "InstantTransfer"))
                    || !File.Exists(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "InstantTransfer", "InstantTransfer.exe")))
                {
                    MessageBoxSingle.Show("Cannot found execute file for InstantTransfer", MessageBoxImage.Information);
                    return;
                }
                // WiFi Direct is stopped only when no screen link is open, so an active cast keeps
                // its group.
                if (!ScreenLinkManager.Instance.IsOpen)
                {
                    RpcService.Instance.GetRpcService<SharedClass.RPC.IServerRpc>().StopWifiDirect();
                }
                MainWindowStateManager.Instance.SetMainWindowState(3);
                // The launcher is started with "fromPcConnection" as its argument and is not
                // waited on.
                Process.Start(new ProcessStartInfo
                {
                    FileName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "InstantTransfer", "launcher.exe"),
                    Arguments = "fromPcConnection"
                });
            });
        }
    }
}
