/*
 * Describes a WebP animation store: frame lists for the NFC, mirror and hotspot animations, plus
 * conversion of a System.Drawing.Bitmap to a WPF BitmapImage. Each list has its own settable
 * loaded flag, which the interface does not tie to the list's contents. DIService registers it as
 * a singleton and creates it when DIService is first used, so all callers see the same lists and
 * flags.
 */
using PcConnection.Common;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using WebPWrapper;

namespace PcConnection.ViewModels
{
    public interface IWebpAnimation
    {
        /// <summary>
        /// nfc
        /// </summary>
        List<WebP.FrameData> webpFramesNFC { get; set; }

        /// <summary>
        /// mirror状态
        /// </summary>
        List<WebP.FrameData> webpFramesMirror { get; set; }

        /// <summary>
        /// 热点
        /// </summary>
        List<WebP.FrameData> webpFramesHotspot { get; set; }

        bool isFramesNFCLoaded { get; set; }

        bool isFramesMirrorLoaded { get; set; }

        bool isFramesHotspotLoaded { get; set; }

        /// <summary>
        /// webp转换位图
        /// </summary>
        /// <param name="originalImage"></param>
        /// <returns></returns>
        BitmapImage BitmapToBitmapImage(System.Drawing.Bitmap originalImage);
    }
}
