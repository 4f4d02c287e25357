/*
 * Hosts the gallery server and the app for the tests. The static constructor runs once, before any
 * helper is used. It gets a free loopback port by binding port 0 and releasing it, writes a
 * one-line accounts file, and points http_proxy at that port. It then starts the Gallery
 * assembly's entry point on a background thread, sends all console output into a shared writer,
 * and waits until the port accepts connections. Test parallelization is turned off because the
 * console writer, the isolated store and the gallery folder are shared by every test.
 */
using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.PixelFormats;
using VideoGif.Resources;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace VideoGif.Tests
{
    // Starts VideoGif.App as stubs/Host does, with the gallery stand-in (account demo:secret) behind
    // http_proxy, and keeps what the app prints.
    static class Browser
    {
        /// <summary>
        /// Collects everything the app and the gallery print; Printed and Output read it.
        /// </summary>
        static readonly StringWriter _output = new StringWriter();
        /// <summary>
        /// The gallery's storage root. Uploads for an account land in a subfolder named after that
        /// account.
        /// </summary>
        public static readonly string Store = Directory.CreateTempSubdirectory().FullName;

        static Browser()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            // The port number chosen by the system for port 0 is read back so the gallery can be
            // given the same address.
            string url = "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port;
            // The listener is stopped so the gallery process can bind the port itself.
            listener.Stop();
            string accounts = Path.GetTempFileName();
            File.WriteAllText(accounts, "demo:secret\n");
            Environment.SetEnvironmentVariable("http_proxy", url);
            string[] args = { "--urls", url, "--accounts", accounts, "--store", Store, "--Logging:LogLevel:Default=Warning" };
            // Runs as a background thread so the server does not keep the test process alive.
            new Thread(() => Assembly.Load("Gallery").EntryPoint.Invoke(null, new object[] { args })) { IsBackground = true }.Start();
            // Synchronized because the gallery thread and the app thread write to the console at
            // the same time.
            Console.SetOut(TextWriter.Synchronized(_output));
            // Polls every 100 ms until a TCP connection succeeds. This stops the first test from
            // talking to a server that has not bound its port yet.
            while (!Listening(new Uri(url)))
            {
                Thread.Sleep(100);
            }
        }

        public static string Output
        {
            get { return _output.ToString(); }
        }

        public static Strings Strings
        {
            // The app's localized strings, so tests can compare against exact message texts in any
            // UI culture.
            get { return (Application.Current as App).strbinding; }
        }

        // Starts the app and passes its ad window as a user does.
        public static void Start(bool outOfBrowser = false)
        {
            // Clears earlier output so Printed and Output only see text from this run.
            _output.GetStringBuilder().Clear();
            BrowserHost.Start(new App(), outOfBrowser);
            Assert.True(BrowserHost.Run(() => BrowserHost.TopWindow is Adver, 5));
            BrowserHost.Enter("rectangle1");
            BrowserHost.Focus("webBrowser1");
            Assert.True(BrowserHost.Run(() => BrowserHost.TopWindow == null, 5));
        }

        public static bool Printed(string text, double seconds = 10)
        {
            // Reports whether the text appears in the output within the given time, 10 seconds by
            // default.
            return BrowserHost.Run(() => Output.Contains(text), seconds);
        }

        public static void Publish(params string[] files)
        {
            // Queues the files for the file picker before btnSelect opens it, then publishes them.
            BrowserHost.Files(files);
            BrowserHost.Click("btnSelect");
            BrowserHost.Click("btnPublish");
        }

        // Waits until Upload's Open button is enabled, when the posted GIF has reached the gallery.
        public static bool Uploaded()
        {
            return BrowserHost.Run(() => (BrowserHost.Find("button1") as Button)?.IsEnabled == true, 10);
        }

        public static string[] Gallery()
        {
            // Creates the folder first so GetFiles returns an empty array rather than throwing
            // before the first upload.
            Directory.CreateDirectory(Path.Combine(Store, "demo"));
            return Directory.GetFiles(Path.Combine(Store, "demo"));
        }

        public static string Png(int width, int height, Rgba32 color)
        {
            // GetTempFileName creates an empty file. The ".png" suffix gives a separate path for
            // the image.
            string path = Path.GetTempFileName() + ".png";
            // Every pixel is filled with the given color, so any sampled pixel shows which image a
            // frame came from.
            using (Image<Rgba32> image = new Image<Rgba32>(width, height, color))
            {
                image.SaveAsPng(path);
            }
            return path;
        }

        // Data.txt as Login stores it; null deletes it.
        public static void Login(string text)
        {
            using (IsolatedStorageFile iso = IsolatedStorageFile.GetUserStoreForApplication())
            {
                iso.DeleteFile("Data.txt");
                // Null leaves the store without Data.txt, so the app finds no saved login.
                if (text != null)
                {
                    using (StreamWriter writer = new StreamWriter(iso.CreateFile("Data.txt")))
                    {
                        writer.WriteLine(text);
                    }
                }
            }
        }

        public static string StoredLogin()
        {
            using (IsolatedStorageFile iso = IsolatedStorageFile.GetUserStoreForApplication())
            {
                // Trim removes the line break that WriteLine added. A missing file gives null.
                return iso.FileExists("Data.txt") ? new StreamReader(iso.OpenFile("Data.txt", FileMode.Open)).ReadToEnd().Trim() : null;
            }
        }

        static bool Listening(Uri url)
        {
            try
            {
                // A completed connection means the server is listening. A SocketException means it
                // is not listening yet.
                new TcpClient(url.Host, url.Port).Dispose();
                return true;
            }
            catch (SocketException)
            {
                return false;
            }
        }
    }
}
