/*
 * Checks what App does as it starts up. The first test runs three machine cultures in a row and,
 * after each start, reads the UI culture and the root visual. The second test drives the ad window
 * that App opens and measures when it closes. Both tests change thread culture or window state
 * that later tests would otherwise inherit.
 */
using System.Diagnostics;
using System.Globalization;
using System.Threading;
using System.Windows;
using Xunit;

namespace VideoGif.Tests
{
    public class AppTests
    {
        [Fact]
        public void Startup_PicksTheUiCultureFromTheMachinesCulture_AndShowsTheMainPage()
        {
            // Each pair is a machine culture and the UI culture expected from it: de-AT gives
            // de-DE, zh-HK gives zh-TW, and ja-JP gives en-US.
            foreach ((string machine, string ui) in new[] { ("de-AT", "de-DE"), ("zh-HK", "zh-TW"), ("ja-JP", "en-US") })
            {
                Thread.CurrentThread.CurrentCulture = new CultureInfo(machine);
                BrowserHost.Start(new App(), false);
                Assert.Equal(ui, Thread.CurrentThread.CurrentUICulture.Name);
                Assert.IsType<MainPage>(Application.Current.RootVisual);
            }
            // Resets the thread culture so that later tests do not run under ja-JP, the last
            // culture set in the loop.
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
        }

        [Fact]
        public void AdWindow_ClosesOnlyAboutASecondAfterTheMouseEntersAndTheAdGetsTheFocus()
        {
            BrowserHost.Start(new App(), false);
            Assert.True(BrowserHost.Run(() => BrowserHost.TopWindow is Adver, 5));
            Adver adver = (Adver)BrowserHost.TopWindow;
            // Setting a dialog result and giving the ad focus are not enough on their own. Without
            // the mouse entering, the window must still be open after 1.3 seconds.
            adver.DialogResult = true;
            BrowserHost.Focus("webBrowser1");
            // The condition never holds, so this call only lets the app run for 1.3 seconds.
            BrowserHost.Run(() => false, 1.3);
            Assert.Same(adver, BrowserHost.TopWindow);

            // Once the mouse has entered rectangle1 and the ad has focus, the window must close
            // between 0.9 and 3 seconds later.
            BrowserHost.Enter("rectangle1");
            BrowserHost.Focus("webBrowser1");
            Stopwatch watch = Stopwatch.StartNew();
            Assert.True(BrowserHost.Run(() => BrowserHost.TopWindow == null, 5));
            Assert.InRange(watch.Elapsed.TotalSeconds, 0.9, 3);
        }
    }
}
