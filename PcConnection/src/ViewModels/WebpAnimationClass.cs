/*
 * Loads three animated WebP files from Resources on parallel tasks during construction. Each frame
 * is scaled to 250×194 times the display's vertical DPI scale and the lists are stored in public
 * properties. Each loaded flag is set by a continuation when its task ends, so readers should
 * check the flag first; a list stays empty until its load finishes and then is replaced.
 * BitmapToBitmapImage turns a frame into a frozen WPF image.
 */
using PcConnection.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using WebPWrapper;
using static WebPWrapper.WebP;
using System.Drawing;
using System.IO;
using System.Windows.Media;

namespace PcConnection.ViewModels
{
    public class WebpAnimationClass : IWebpAnimation
    {
        public bool isFramesNFCLoaded { get; set; }
        public bool isFramesMirrorLoaded { get; set; }
        public bool isFramesHotspotLoaded { get; set; }
        public List<FrameData> webpFramesNFC { get; set; } = new List<FrameData>();
        public List<FrameData> webpFramesMirror { get; set; } = new List<FrameData>();
        public List<FrameData> webpFramesHotspot { get; set; } = new List<FrameData>();
        private double DPIY;

        public WebpAnimationClass()
        {
            //倍率
            DPIY = VisualTreeHelper.GetDpi(Application.Current.Windows.Cast<Window>().FirstOrDefault()).DpiScaleY;

            Task NFCTask = Task.Factory.StartNew(() =>
            {
                List<FrameData> frames = new List<FrameData>();
                LoadWebpAnimation(AppDomain.CurrentDomain.BaseDirectory + @"Resources/NFC.webp", ref frames);
                webpFramesNFC = frames;
            });
            // ContinueWith runs whether the load succeeded or threw, so the flag can be true while
            // the list is still empty.
            NFCTask.ContinueWith(t =>
            {
                return isFramesNFCLoaded = true;
            });

            Task HotspotTask = Task.Factory.StartNew(() =>
            {
                List<FrameData> frames = new List<FrameData>();
                LoadWebpAnimation(AppDomain.CurrentDomain.BaseDirectory + @"Resources/11.webp", ref frames);
                // The fresh list replaces the empty one only after every frame has been resized.
                webpFramesHotspot = frames;
            });
            HotspotTask.ContinueWith(t =>
            {
                return isFramesHotspotLoaded = true;
            });

            Task MirrorTask = Task.Factory.StartNew(() =>
            {
                List<FrameData> frames = new List<FrameData>();
                LoadWebpAnimation(AppDomain.CurrentDomain.BaseDirectory + @"Resources/22.webp", ref frames);
                webpFramesMirror = frames;
            });
            MirrorTask.ContinueWith(t =>
            {
                return isFramesMirrorLoaded = true;
            });
        }

        /// <summary>
        /// The list passed by ref is replaced with the loaded frames, not filled in place.
        /// </summary>
        private void LoadWebpAnimation(string filePath, ref List<FrameData> targetFrameList)
        {
            using (WebP webpObj = new WebP())
            {
                // 调整图像大小
                var frames = webpObj.AnimLoad(filePath).ToList();
                frames.ForEach(x =>
                {
                    var original = x.Bitmap;
                    // Both width and height use the vertical scale. The original bitmap is
                    // disposed once its resized copy is stored.
                    x.Bitmap = ResizeImage(x.Bitmap, (int)(250 * DPIY), (int)(194 * DPIY));
                    original.Dispose();
                });
                targetFrameList = frames;
            }
        }

        private Bitmap ResizeImage(Bitmap originalImage, int newWidth, int newHeight)
        {
            // 创建一个新的空白图像
            Bitmap resizedImage = new Bitmap(newWidth, newHeight);

            using (Graphics graphics = Graphics.FromImage(resizedImage))
            {
                // 设置缩放模式，可以根据需要选择适当的模式
                graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Bilinear;

                // 绘制原始图像到新的图像上，并调整大小
                graphics.DrawImage(originalImage, 0, 0, newWidth, newHeight);
            }

            // The caller owns the new bitmap and must dispose it.
            return resizedImage;
        }

        public BitmapImage BitmapToBitmapImage(System.Drawing.Bitmap originalImage)
        {
            // 将 Bitmap 转换为 BitmapImage
            var bitmapImage = new System.Windows.Media.Imaging.BitmapImage();
            using (var memoryStream = new System.IO.MemoryStream())
            {
                originalImage.Save(memoryStream, System.Drawing.Imaging.ImageFormat.Png);
                memoryStream.Position = 0;
                bitmapImage.BeginInit();
                bitmapImage.StreamSource = memoryStream;
                // OnLoad decodes during EndInit, so the memory stream can be disposed when the
                // using block ends.
                bitmapImage.CacheOption = System.Windows.Media.Imaging.BitmapCacheOption.OnLoad;
                bitmapImage.EndInit();
                bitmapImage.Freeze(); // 冻结对象以提高性能
            }
            return bitmapImage;
        }
    }
}
