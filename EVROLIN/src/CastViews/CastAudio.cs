using System;
using System.Runtime.InteropServices;
using PreviewCli;

namespace EVROLIN.CastViews
{
    /// <summary>
    /// Plays the phone's audio stream: a Preview without a window, set up with the audio format.
    /// Mute and volume act on SL's own audio session, so they hold for every stream.
    /// </summary>
    public class CastAudio : IDisposable
    {
        // The audio callback gives only the port; the format is assumed.
        private const int Frequency = 48000;
        private const int Channels = 2;
        private const int BitsPerSample = 16;

        [DllImport("winmm.dll")]
        private static extern int waveOutSetVolume(IntPtr hwo, uint dwVolume);

        private static int volume = 100;
        private static bool isMute;

        private readonly Preview preview = new Preview();
        private readonly IntPtr handle;

        public ushort Port { get; }

        public CastAudio(TccpAudioProxy tccpAudioProxy)
        {
            Port = tccpAudioProxy.wPort;
            handle = preview.SetupPreviewProxy($"{AppSettings.RemoteIp}:{Port}", 0, 0, Frequency, Channels, BitsPerSample, IntPtr.Zero);
        }

        public static void SwitchMute()
        {
            isMute = !isMute;
            ApplyVolume();
        }

        /// <summary>
        /// step in percent; the volume stays within 0..100 and unmutes.
        /// </summary>
        public static void ChangeVolume(int step)
        {
            volume = Math.Clamp(volume + step, 0, 100);
            isMute = false;
            ApplyVolume();
        }

        private static void ApplyVolume()
        {
            // Left channel in the low word, right in the high word.
            uint level = isMute ? 0 : (uint)(0xFFFF * volume / 100);
            waveOutSetVolume(IntPtr.Zero, level << 16 | level);
        }

        public void Dispose()
        {
            preview.CloseViewProxy(handle);
            preview.Dispose();
        }
    }
}
