/*
 * Holds a stream, a file name and a WriteableBitmap as plain settable properties. None is set or
 * checked here, and the bitmap starts null.
 */
using System.IO;
using System.Windows.Media.Imaging;

namespace VideoGif
{
    public class SourceImage
    {
        private Stream _src;
        private string _filename;
        private WriteableBitmap _wb = null;

        public System.IO.Stream Src
        {
            get { return _src; }
            set { _src = value; }
        }

        public string Filename
        {
            get { return _filename; }
            set { _filename = value; }
        }

        public WriteableBitmap Wb
        {
            get { return _wb; }
            set { _wb = value; }
        }
    }
}
