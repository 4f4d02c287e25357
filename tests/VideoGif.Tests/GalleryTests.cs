/*
 * Runs the Login and Upload windows end to end. Each test first sets the saved login in isolated
 * storage, starts the app and publishes a small PNG. It then checks the lines printed to the
 * console, the saved login, and the files that appear in the gallery folder.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using SixLabors.ImageSharp;
using Xunit;

namespace VideoGif.Tests
{
    // Login and Upload as MainPage opens them, against the gallery stand-in.
    public class GalleryTests
    {
        [Fact]
        public void Login_AsksForNameAndPasswordFirst_ThenSignsIn_StoresTheLogin_AndStartsUpload()
        {
            // With no saved login, publishing opens Login with empty fields.
            Browser.Login(null);
            Browser.Start();
            Browser.Publish(Browser.Png(8, 8, Color.Green));
            // Pressing OK with both fields empty, then with only a user name, must give the
            // user-name error and then the password error before the sign-in succeeds.
            BrowserHost.Click("OKButton");
            BrowserHost.Type("txtUser", "demo");
            BrowserHost.Click("OKButton");
            BrowserHost.Type("txtPass", "secret");
            BrowserHost.Click("OKButton");

            Assert.True(Browser.Printed("Shown: " + Browser.Strings.strUpload));
            string output = Browser.Output;
            // Exactly three message boxes: the two field errors and the success message.
            Assert.Equal(3, Regex.Matches(output, "MessageBox: ").Count);
            // InRange with a lower bound of 0 checks that both messages were printed and that the
            // user-name error comes before the password error. The next line checks the password
            // error against the success message in the same way.
            Assert.InRange(output.IndexOf("MessageBox: " + Browser.Strings.strUserNameError), 0, output.IndexOf("MessageBox: " + Browser.Strings.strUserPasswordError));
            Assert.InRange(output.IndexOf("MessageBox: " + Browser.Strings.strUserPasswordError), 0, output.IndexOf("MessageBox: " + Browser.Strings.strLoginSuccess));
            Assert.Contains("Closed: " + Browser.Strings.strLogin + " True", output);
            // The saved login keeps the user name but stores the password as empty.
            Assert.Equal("UserName:demo;Password:;", Browser.StoredLogin());
        }

        [Fact]
        public void Login_WithAWrongPassword_FailsAndClosesWithFalse()
        {
            Browser.Login(null);
            Browser.Start();
            Browser.Publish(Browser.Png(8, 8, Color.Green));
            BrowserHost.Type("txtUser", "demo");
            BrowserHost.Type("txtPass", "wrong");
            BrowserHost.Click("OKButton");

            Assert.True(Browser.Printed("Closed: " + Browser.Strings.strLogin + " False"));
            Assert.Contains("MessageBox: " + Browser.Strings.strLoginFailed, Browser.Output);
            // A failed login must not go on to the upload window. The check waits only half a
            // second.
            Assert.False(Browser.Printed("Shown: " + Browser.Strings.strUpload, 0.5));
            Assert.Null(Browser.StoredLogin());
        }

        [Theory]
        [InlineData(false, "FINAL", @"^\d+[ac-k]{3}-FINAL\.gif$")]
        [InlineData(true, "", @"^\d+[ac-k]{3}\.gif$")]
        public void Upload_StoresTheGifUnderItsName_ThenOpensTheUsersGallery(bool outOfBrowser, string finalName, string pattern)
        {
            // A saved login with a password skips the Login window and goes straight to upload.
            Browser.Login("UserName:demo;Password:secret;");
            Browser.Start(outOfBrowser);
            string[] before = Browser.Gallery();
            // A non-empty name appears as a "-FINAL" suffix in the stored file name. The empty
            // name in the other case gives no suffix.
            BrowserHost.Type("txtFileName", finalName);
            Browser.Publish(Browser.Png(8, 8, Color.Green));
            Assert.True(Browser.Uploaded());

            // Except with Single requires exactly one new file in the user's folder.
            Assert.Matches(pattern, Path.GetFileName(Browser.Gallery().Except(before).Single()));
            string address = "http://www.gallery.example/social-galleries/index.php/demo";
            Assert.Equal(address, ((TextBox)BrowserHost.Find("textBox1")).Text);
            BrowserHost.Click("button1");
            Assert.True(Browser.Printed("Navigate: " + address + " _blank"));
            Assert.Contains("Closed: " + Browser.Strings.strUpload + " True", Browser.Output);
        }

        [Fact]
        public void Upload_ThatTheGalleryFailsToStore_ShowsTheError_AndNoGalleryLink()
        {
            // A plain file named after the user takes the place of the user's folder, so the
            // gallery cannot store the upload.
            File.WriteAllText(Path.Combine(Browser.Store, "ghost"), "a file where the user's folder goes");
            Browser.Login("UserName:ghost;Password:;");
            Browser.Start();
            Browser.Publish(Browser.Png(8, 8, Color.Green));

            Assert.True(Browser.Printed("MessageBox: " + Browser.Strings.strError));
            // After a failed store the Open button stays disabled and the address box stays empty.
            Assert.False(((Button)BrowserHost.Find("button1")).IsEnabled);
            Assert.Equal("", ((TextBox)BrowserHost.Find("textBox1")).Text);
        }
    }
}
