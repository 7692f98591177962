using System.Collections.Generic;
using System.Windows;
using EVROLIN.CppInterface;
using PreviewCli;

namespace EVROLIN.MirrorViews
{
    /// <summary>
    /// Opens one cast window per video stream (keyed by port); the session's first stream is the
    /// main screen, which PcConnection can close and reopen.
    /// </summary>
    public class CastWindowManager
    {
        public static CastWindowManager Instance = new CastWindowManager();

        private readonly Dictionary<ushort, CastWindow> windows = new Dictionary<ushort, CastWindow>();
        private TccpVideoProxy mainVideo;

        public ushort MainPort => mainVideo?.wPort ?? 0;

        public bool HasWindow => windows.Count > 0;

        private CastWindowManager()
        {
            var listener = DependencyInjector.Retrieve<IMessageListener>();
            listener.RunningContentChanged = (port, content) => Get(port)?.ContentChanged(content);
            listener.VideoConfigChange = (port, width, height) => Get(port)?.SetVideoSize(width, height);
            listener.NavModeChange = navMode => Get(MainPort)?.UpdateNavigationMode(navMode);
            listener.ToggleDisplayStatus = status =>
            {
                foreach (var window in windows.Values)
                {
                    window.OnToggleDisplayStatus(status);
                }
            };
        }

        private CastWindow Get(uint port)
        {
            windows.TryGetValue((ushort)port, out var window);
            return window;
        }

        public void OpenCastWindow(TccpVideoProxy tccpVideoProxy)
        {
            mainVideo ??= tccpVideoProxy;
            var port = tccpVideoProxy.wPort;
            if (windows.TryGetValue(port, out var opened))
            {
                opened.Activate();
                return;
            }
            var window = new CastWindow(tccpVideoProxy, tccpVideoProxy == mainVideo);
            windows[port] = window;
            window.Closed += (s, e) => windows.Remove(port);
            window.Show();
        }

        public void OpenAudio(TccpAudioProxy tccpAudioProxy)
        {
            CastDispatcher.Instance.StopAudioPlayer();
            CastDispatcher.Instance.AudioPlayer = new CastViews.CastAudio(tccpAudioProxy);
        }

        public void CloseAudio(uint id)
        {
            if (CastDispatcher.Instance.AudioPlayer?.Port == id)
            {
                CastDispatcher.Instance.StopAudioPlayer();
            }
        }

        /// <summary>
        /// Closes the main screen's window if it is open, else opens it again on its stream. Called
        /// over RPC, so it is queued to the dispatcher and the caller is answered at once: the
        /// window reports its state back to the caller over RPC.
        /// </summary>
        public void OpenOrCloseMirrorWindow()
        {
            Application.Current.Dispatcher.BeginInvoke(() =>
            {
                if (mainVideo == null)
                {
                    return;
                }
                if (windows.TryGetValue(mainVideo.wPort, out var window))
                {
                    window.Close();
                }
                else
                {
                    OpenCastWindow(mainVideo);
                }
            });
        }
    }
}
