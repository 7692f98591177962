/*
 * Starts and ends the cast session. Run assigns the listener callbacks first, then gets the server
 * proxy. If that fails the process exits. Otherwise it applies log path, network type and ADB
 * serial, connects, and only then starts clipboard sync and the RPC side. Video and audio events
 * are handed to CastWindowManager. A teardown from the device destroys the proxy and shuts down
 * the WPF app.
 */
using System;
using System.Windows;
using PreviewCli;
using EVROLIN.CppInterface;
using EVROLIN.FilesTransfer;
using EVROLIN.MirrorViews;
using SharedClass;

namespace EVROLIN
{
    public class CastDispatcher
    {
        public static CastDispatcher Instance = new CastDispatcher();
        public CastViews.CastAudio AudioPlayer { get; set; }

        public void Run()
        {
            // Callbacks go on before Connect, so events raised once the connection starts already
            // have handlers.
            var tccpProxy = DependencyInjector.Retrieve<TccpProxy>();
            tccpProxy.MessageListener.TearDown = OnTearDown;
            tccpProxy.MessageListener.TccpConnectSuccess = OnTccpConnectSuccess;
            tccpProxy.MessageListener.VideoPreview = OnVideoPreview;
            tccpProxy.MessageListener.AudioPlay = OnAudioPlay;
            // Added with += rather than assigned, so any other StopPlay handlers are kept.
            tccpProxy.MessageListener.StopPlay += OnStopPlay;
            tccpProxy.MessageListener.InitFileTransfer = FileTransferDispatcher.Instance.Init;

            if (!tccpProxy.GetTccpServerProxy())
            {
                // Without a server proxy nothing can run, so the process ends with exit code 0.
                Environment.Exit(0);
                return;
            }

            // Writes one SDK log per day, named with today's date in yyyy-MM-dd form plus
            // "_SDK.log".
            tccpProxy.SetLogPath(SharedClass.Log.LogPath + DateTime.Today.ToString("yyyy-MM-dd") + "_SDK.log");
            tccpProxy.SetNetworkType((int)AppSettings.ConnectionType);
            if (AppSettings.ConnectionType == ConnectionType.ADB)
            {
                tccpProxy.SetAndroidSerial(AppSettings.AdbSerial);
            }
            // The configured port is narrowed to ushort, as Connect takes it.
            tccpProxy.Connect(AppSettings.RemoteIp, (ushort)AppSettings.Port);
            CastClipboard.Instance.Run();
            ProcessCallServerProxy.Instance.Init();
        }

        private void OnAudioPlay(TccpAudioProxy tccpAudioProxy)
        {
            CastWindowManager.Instance.OpenAudio(tccpAudioProxy);
        }

        public void OnVideoPreview(TccpVideoProxy tccpVideoProxy)
        {
            CastWindowManager.Instance.OpenCastWindow(tccpVideoProxy);
        }

        private void UpdateMainCastWindowCount()
        {
        }

        private void OnStopPlay(uint id)
        {
            CastWindowManager.Instance.CloseAudio(id);
        }

        /// <summary>
        /// Disposes the player and clears the reference; a second call finds null and does nothing.
        /// </summary>
        public void StopAudioPlayer()
        {
            if (AudioPlayer == null)
            {
                return;
            }
            AudioPlayer.Dispose();
            AudioPlayer = null;
        }

        private void OnTearDown()
        {
            Log.Info("OnTearDown!");
            var proxy = DependencyInjector.Retrieve<TccpProxy>();
            // Tears down the session before destroying the server proxy, and only then shuts down
            // the application.
            proxy.TearDown();
            proxy.DestroyTccpServerProxy();
            App.Current.Shutdown();
        }

        private void OnTccpConnectSuccess()
        {
            // Once connected, the app process is told over RPC that the main screen is closed.
            ProcessCallServerProxy.Instance.MainScreenStateChanged(false);
        }
    }
}
