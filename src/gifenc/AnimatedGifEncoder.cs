/*
 * Builds a looping animated GIF with ImageSharp from premultiplied-ARGB bitmaps, passing each
 * frame through the effect given to the constructor.
 */
using System.Collections.Generic;
using System.IO;
using System.Windows.Media.Imaging;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.PixelFormats;
using SixLabors.ImageSharp.Processing;

namespace gifenc
{
    public class AnimatedGifEncoder
    {
        private BaseEffect _effect;

        public AnimatedGifEncoder(BaseEffect effect)
        {
            _effect = effect;
        }

        /// <summary>
        /// Writes the frames, each through the effect and at the first frame's size, as a looping GIF
        /// </summary>
        public void Encode(IEnumerable<WriteableBitmap> frames, Stream output)
        {
            Image<Rgba32> gif = null;
            foreach (WriteableBitmap frame in frames)
            {
                Image<Rgba32> image = ToImage(_effect.ProcessFrame(frame));
                // The first frame becomes the GIF and fixes its size. Each later frame is resized
                // to that size, copied in as a new frame, and its own image is then disposed.
                if (gif == null)
                {
                    gif = image;
                }
                else
                {
                    image.Mutate(x => x.Resize(gif.Width, gif.Height));
                    gif.Frames.AddFrame(image.Frames.RootFrame);
                    image.Dispose();
                }
            }
            foreach (ImageFrame<Rgba32> frame in gif.Frames)
            {
                // The delay is in hundredths of a second, so 50 shows each frame for half a
                // second.
                frame.Metadata.GetGifMetadata().FrameDelay = 50;
            }
            // 0 makes the GIF loop forever.
            gif.Metadata.GetGifMetadata().RepeatCount = 0;
            gif.SaveAsGif(output);
            gif.Dispose();
        }

        // Pixels are premultiplied ARGB
        private static Image<Rgba32> ToImage(WriteableBitmap bmp)
        {
            Rgba32[] pixels = new Rgba32[bmp.Pixels.Length];
            for (int i = 0; i < pixels.Length; i++)
            {
                int p = bmp.Pixels[i];
                int a = (p >> 24) & 255;
                // Undoes premultiplication. For example, a = 128 with a stored red of 64 gives 64
                // * 255 / 128 = 127. A pixel with a = 0 becomes transparent black rather than
                // being divided by zero.
                pixels[i] = a == 0 ? new Rgba32(0, 0, 0, 0) : new Rgba32((byte)(((p >> 16) & 255) * 255 / a), (byte)(((p >> 8) & 255) * 255 / a), (byte)((p & 255) * 255 / a), (byte)a);
            }
            return Image.LoadPixelData(pixels, bmp.PixelWidth, bmp.PixelHeight);
        }
    }
}
