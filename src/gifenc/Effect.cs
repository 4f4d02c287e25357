/*
 * Defines a per-frame image effect hook: ProcessFrame takes a WriteableBitmap and returns the
 * bitmap to use, and both BaseEffect and SampleEffect return the input unchanged.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;

namespace gifenc
{
    public class BaseEffect
    {
        /// <summary>
        /// Processes a single frame
        /// </summary>
        public virtual WriteableBitmap ProcessFrame(WriteableBitmap bmp)
        {
            //---------- Dummy effect, do nothing ----------
            return bmp;
        }

    }

    public class SampleEffect : BaseEffect
    {
        private int _angle = 0;

        public override WriteableBitmap ProcessFrame(WriteableBitmap bmp)
        {
            return bmp;
        }

    }
}
