/*
 * Checks MainPage on its own. It covers publishing with nothing selected, the GIF built from two
 * photos and read back from the gallery folder, and selecting a file that is not an image.
 */
using System.IO;
using System.Linq;
using System.Windows;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.Formats.Gif;
using SixLabors.ImageSharp.PixelFormats;
using Xunit;

namespace VideoGif.Tests
{
    public class MainPageTests
    {
        [Fact]
        public void Publish_WithNoPhoto_ShowsPhotoNotSel_AndOpensNoWindow()
        {
            Browser.Start();
            // No photo has been selected, so publishing only shows a message and opens no window.
            BrowserHost.Click("btnPublish");
            Assert.True(Browser.Printed("MessageBox: " + Browser.Strings.strPhotoNotSel));
            Assert.Null(BrowserHost.TopWindow);
        }

        [Fact]
        public void Publish_TwoPhotos_UploadsALoopingGifOfBoth_AtTheFirstPhotosSize()
        {
            Browser.Login("UserName:demo;Password:secret;");
            Browser.Start();
            string[] before = Browser.Gallery();
            // The two photos have different sizes, 40x30 red and 20x50 blue.
            Browser.Publish(Browser.Png(40, 30, Color.Red), Browser.Png(20, 50, Color.Blue));
            Assert.True(Browser.Uploaded());

            using (Image<Rgba32> gif = Image.Load<Rgba32>(Browser.Gallery().Except(before).Single()))
            {
                Assert.Equal(2, gif.Frames.Count);
                // The GIF takes its 40x30 size from the first photo. Pixel (5,5) lies inside both
                // photos, so it is red in frame 0 and blue in frame 1.
                Assert.Equal((40, 30), (gif.Width, gif.Height));
                Assert.Equal(Color.Red.ToPixel<Rgba32>(), gif.Frames[0][5, 5]);
                Assert.Equal(Color.Blue.ToPixel<Rgba32>(), gif.Frames[1][5, 5]);
                // In GIF metadata a repeat count of 0 means the animation loops forever.
                Assert.Equal(0, gif.Metadata.GetGifMetadata().RepeatCount);
            }
        }

        [Fact]
        public void SelectingAFileThatIsNoImage_ReportsTheError_AndThePageGoesOn()
        {
            Browser.Start();
            // A temp file filled with text, which cannot be decoded as an image.
            string path = Path.GetTempFileName();
            File.WriteAllText(path, "no image");
            BrowserHost.Files(path);
            BrowserHost.Click("btnSelect");
            // The decode failure reaches the page as a script error passed to Eval.
            Assert.True(Browser.Printed("Eval: throw new Error(\"Unhandled Error in Silverlight Application "));

            // The page still handles clicks afterwards, and because the selection failed,
            // publishing reports that no photo is selected.
            BrowserHost.Click("btnPublish");
            Assert.True(Browser.Printed("MessageBox: " + Browser.Strings.strPhotoNotSel));
        }
    }
}
