// Stand-in for the third-party single-file WebPWrapper.WebP (not on NuGet), compiled into PcConnection.
// Only what PcConnection calls: AnimLoad(path) and the nested FrameData {Bitmap, Duration}.
// The decoding is handed to SkiaSharp; each frame comes back as a System.Drawing.Bitmap.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using SkiaSharp;

namespace WebPWrapper
{
    public class WebP : IDisposable
    {
        public class FrameData
        {
            public Bitmap Bitmap { get; set; }
            public int Duration { get; set; }
        }

        /// <summary>
        /// Decodes every frame of a WebP file (one frame for a still image), each composed over the
        /// frame it builds on. Throws when the file is missing or not an image.
        /// </summary>
        public IEnumerable<FrameData> AnimLoad(string pathFileName)
        {
            using var codec = SKCodec.Create(pathFileName) ?? throw new IOException("Cannot decode " + pathFileName);
            var info = new SKImageInfo(codec.Info.Width, codec.Info.Height, SKColorType.Bgra8888, SKAlphaType.Unpremul);
            var frameInfos = codec.FrameInfo;
            var decoded = new List<SKBitmap>();
            var frames = new List<FrameData>();
            try
            {
                for (int i = 0; i < Math.Max(1, frameInfos.Length); i++)
                {
                    int prior = i < frameInfos.Length ? frameInfos[i].RequiredFrame : -1;
                    var bitmap = prior >= 0 ? decoded[prior].Copy() : new SKBitmap(info);
                    if (prior < 0)
                        bitmap.Erase(SKColors.Transparent);
                    codec.GetPixels(info, bitmap.GetPixels(), new SKCodecOptions(i, prior));
                    decoded.Add(bitmap);
                    using var png = bitmap.Encode(SKEncodedImageFormat.Png, 100);
                    frames.Add(new FrameData
                    {
                        Bitmap = new Bitmap(new MemoryStream(png.ToArray())),
                        Duration = i < frameInfos.Length ? frameInfos[i].Duration : 0
                    });
                }
            }
            finally
            {
                decoded.ForEach(b => b.Dispose());
            }
            return frames;
        }

        public void Dispose()
        {
        }
    }
}
