// Stand-in for Silverlight's bitmaps (System.Windows.Media.Imaging): JPEG and PNG decoded with
// SixLabors.ImageSharp into premultiplied ARGB pixels.
using System.IO;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.PixelFormats;

namespace System.Windows.Media.Imaging
{
    public class BitmapSource
    {
        internal int[] _pixels;

        public int PixelWidth { get; protected set; }

        public int PixelHeight { get; protected set; }
    }

    public class BitmapImage : BitmapSource
    {
        public void SetSource(Stream streamSource)
        {
            // Any format ImageSharp decodes is accepted here, while Silverlight's BitmapImage
            // takes only JPEG and PNG.
            using (Image<Rgba32> image = Image.Load<Rgba32>(streamSource))
            {
                PixelWidth = image.Width;
                PixelHeight = image.Height;
                _pixels = new int[image.Width * image.Height];
                for (int i = 0; i < _pixels.Length; i++)
                {
                    Rgba32 p = image[i % image.Width, i / image.Width];
                    _pixels[i] = p.A << 24 | p.R * p.A / 255 << 16 | p.G * p.A / 255 << 8 | p.B * p.A / 255;
                }
            }
        }
    }

    public class WriteableBitmap : BitmapSource
    {
        public WriteableBitmap(BitmapSource source)
        {
            PixelWidth = source.PixelWidth;
            PixelHeight = source.PixelHeight;
            _pixels = (int[])source._pixels.Clone();
        }

        public int[] Pixels
        {
            get { return _pixels; }
        }
    }
}
