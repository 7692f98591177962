/*
 * Syncs clipboard text both ways between this PC and the connected device. Run starts a
 * ClipboardMonitor and also registers OnClipboardContentEvent with the message listener. Local
 * text changes are sent through TccpProxy. Text arriving from the device is written to the local
 * clipboard. The shared canHandleClipboard flag keeps that write from being picked up by the
 * monitor and sent straight back.
 */
using System;
using System.Collections.Specialized;
using System.Threading.Tasks;
using System.Windows.Forms;
using EVROLIN.CppInterface;

namespace EVROLIN
{
    public class CastClipboard
    {
        public static CastClipboard Instance = new CastClipboard();
        private ClipboardMonitor clipboardMonitor;
        /// <summary>
        /// Turned off while device text is written locally, and turned back on 500 ms later.
        /// </summary>
        private bool canHandleClipboard = true;

        public void Run()
        {
            clipboardMonitor = new ClipboardMonitor();
            clipboardMonitor.OnClipboardContentChanged += ClipboardMonitor_OnClipboardContentChanged;
            DependencyInjector.Retrieve<IMessageListener>().OnClipboardContentEvent = OnClipboardContentEvent;
        }

        private void ClipboardMonitor_OnClipboardContentChanged(object sender, EventArgs e)
        {
            // A change raised by our own SetText comes here while the flag is off, so it is
            // dropped instead of echoing to the device.
            if (!canHandleClipboard)
            {
                return;
            }
            // Only text is forwarded; files and images placed on the clipboard are ignored here.
            if (Clipboard.ContainsText())
            {
                try
                {
                    var text = Clipboard.GetText();
                    DependencyInjector.Retrieve<TccpProxy>().SetClipboardContent(text);
                }
                catch
                {
                    //ignore
                }
            }
        }
        private void OnClipboardContentEvent(string content)
        {
            canHandleClipboard = false;
            try
            {
                Clipboard.SetText(content);
            }
            catch
            {
                //ignore
            }

            // The delay is the echo window: local changes within 500 ms of a device write are not
            // sent. The flag is reset on a thread-pool continuation, not the UI thread.
            Task.Delay(500).ContinueWith(_ => canHandleClipboard = true);
        }

        public static void SetImageToClipboard(string fileName)
        {
            try
            {
                // Puts the path on the clipboard as a one-item file drop list, so a paste gives
                // the file itself.
                Clipboard.SetFileDropList(new StringCollection {fileName});
            }
            catch
            {
                // ignore
            }
        }

        public void Dispose()
        {
            clipboardMonitor?.Dispose();
        }
    }
}
