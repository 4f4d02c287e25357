/*
 * Child window that uploads a GIF stream with WebClient to a gallery URL built from the user name.
 * When the window loads, it generates a time-stamped file name, starts the upload and resets the
 * progress bar. The bar is driven by a timer and does not track the bytes actually sent. When the
 * request stream closes without error, the bar is filled, the user's gallery URL is shown, and a
 * button opens it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using System.Net;
using VideoGif.Resources;

namespace VideoGif
{
    public partial class Upload : ChildWindow
    {
        // data-related-member
        DispatcherTimer _Progressbartimer = new DispatcherTimer();
        /// <summary>
        /// Simulated progress in the same units as progressBar1.Maximum, which is the stream length
        /// in bytes.
        /// </summary>
        double _ProBarCurValue = 0;
        string _strFileName = "";
        string _strFinalName = "";
        System.IO.Stream _streamData;
        public string _strUserName = "";
        public string _strPassword = "";

        Random rand;

        public Upload(int irand, System.IO.Stream stream, string strFinalName, string strUserName, string strPassword)
        {
            InitializeComponent();
            this.Title = (Application.Current as App).strbinding.strUpload;
            _Progressbartimer.Interval = new TimeSpan(0, 0, 0, 0, 300);
            _Progressbartimer.Tick += new EventHandler(_Progressbartimer_Tick);

            // Seeded by the caller, so the same irand always yields the same three letters in
            // SetRandName.
            rand = new Random(irand);

            _streamData = stream;
            _strFinalName = strFinalName;
            _strUserName = strUserName;
            _strPassword = strPassword;
        }

        private void _Progressbartimer_Tick(object sender, EventArgs args)
        {
            if (_ProBarCurValue >= progressBar1.Maximum)
            {
                _Progressbartimer.Stop();
                return;
            }

            // Fast steps slow down near the end. With Maximum 100000 the threshold is 64160: 63
            // ticks of 1024 reach 64512, and after that each 300 ms tick adds 256 until Maximum is
            // reached.
            if (_ProBarCurValue > progressBar1.Maximum - 35840)
            {
                _ProBarCurValue += 256;
            }
            else
            {
                _ProBarCurValue += 1024;
            }
            
            progressBar1.Value = _ProBarCurValue;
        }

        /// <summary>
        /// Setting DialogResult closes the ChildWindow.
        /// </summary>
        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
       
            this.DialogResult = true;
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        private void LayoutRoot_Loaded(object sender, RoutedEventArgs e)
        {
            // Stays hidden until c_WriteStreamClosed reports success.
            this.stackPanel1.Visibility = Visibility.Collapsed;

            // The name must exist before UploadFile, which puts it in the query string.
            SetRandName();
            UploadFile(_strFileName, _streamData);

            // Setting this after the upload starts is enough: DispatcherTimer ticks run on this UI
            // thread and cannot run before this handler returns.
            this.progressBar1.Maximum = _streamData.Length;
            _ProBarCurValue = 0;
            progressBar1.Value = _ProBarCurValue;
           
        }

        private void UploadFile(string fileName, System.IO.Stream data)

        {
            UriBuilder uriBuilder = new UriBuilder("http://www.gallery.example/social-galleries/index.php/uploader/" + _strUserName + "/?");
            // Only the file name is escaped; the user name goes into the path as given.
            uriBuilder.Query = string.Format("filename={0}", Uri.EscapeDataString(fileName));

            WebClient client1 = new WebClient();
            // Receives the request stream in e.Result, copies the data into it and closes both.
            // Closing the request stream raises WriteStreamClosed. On error, the timer stops and
            // the localized error text is shown.
            client1.OpenWriteCompleted += (sender, e) =>
            {
                if (e.Error != null)
                {
                    data.Close();
                    _Progressbartimer.Stop();
                    MessageBox.Show((Application.Current as App).strbinding.strError);
                    return;
                }
                PushData(data, e.Result);
                e.Result.Close();
                data.Close();
            };

            client1.WriteStreamClosed += new WriteStreamClosedEventHandler(c_WriteStreamClosed);
            client1.OpenWriteAsync(uriBuilder.Uri);
            _Progressbartimer.Start();
        }

		
        /// <summary>
        /// Runs after the request stream is closed. On success it forces the bar to full, shows the
        /// panel and puts the user's gallery page into textBox1 for button1.
        /// </summary>
        private void c_WriteStreamClosed(object sender, WriteStreamClosedEventArgs args)
        {
            ((WebClient)sender).CancelAsync();
            if (args.Error != null)
            {
                _Progressbartimer.Stop();
                MessageBox.Show((Application.Current as App).strbinding.strError);
                return;
            }

            this.stackPanel1.Visibility = Visibility.Visible;
            _ProBarCurValue = progressBar1.Maximum;
            progressBar1.Value = _ProBarCurValue;

            string strUserURL = "http://www.gallery.example/social-galleries/index.php/" + _strUserName;
            textBox1.Text = strUserURL;
            button1.IsEnabled = true;
        }


        /// <summary>
        /// Copies in 4096-byte chunks from the input's current position until Read returns 0; 10000
        /// bytes are written as 4096, 4096 and 1808.
        /// </summary>
        private void PushData(System.IO.Stream input, System.IO.Stream output)
        {
            byte[] buffer = new byte[4096];
            int bytesRead;
            while ((bytesRead = input.Read(buffer, 0, buffer.Length)) != 0)
            {
                output.Write(buffer, 0, bytesRead);
            }
        }

        /// <summary>
        /// Fields are appended without zero-padding, so their widths vary; month 1 day 12 and month
        /// 11 day 2 both give "112".
        /// </summary>
        private void SetRandName()
        {
            _strFileName = "";
            int imillisec = 0, isec = 0, imin = 0, ihour = 0, imonth = 0, iyear = 0, iday = 0;

            imillisec = System.DateTime.Now.Millisecond;
            isec = System.DateTime.Now.Second;
            imin = System.DateTime.Now.Minute;
            ihour = System.DateTime.Now.Hour;
            imonth = System.DateTime.Now.Month;
            iyear = System.DateTime.Now.Year;
            iday = System.DateTime.Now.Day;
            _strFileName = iyear.ToString() + imonth.ToString() + iday.ToString() + ihour.ToString() + imin.ToString() + isec.ToString() + imillisec.ToString();
            // Next(1, 11) returns 1 to 10, so each call appends exactly one letter.
            FindWord(rand.Next(1, 11));
            FindWord(rand.Next(1, 11));
            FindWord(rand.Next(1, 11));
            // Result looks like digits + "acd" + "-name.gif", or digits + "acd.gif" when no final
            // name was given.
            if (_strFinalName.Length > 0)
            {
                _strFileName = _strFileName + "-" + _strFinalName + ".gif";
            }
            else
            {
                _strFileName = _strFileName + ".gif";
            }
        }

        /// <summary>
        /// Maps 1 to 10 onto a and c through k, with no "b". Any other value appends nothing.
        /// </summary>
        private void FindWord(int iIndex)
        {
            switch (iIndex)
            {
                case 1:
                    _strFileName = _strFileName + "a";
                    break;
                case 2:
                    _strFileName = _strFileName + "c";
                    break;
                case 3:
                    _strFileName = _strFileName + "d";
                    break;
                case 4:
                    _strFileName = _strFileName + "e";
                    break;
                case 5:
                    _strFileName = _strFileName + "f";
                    break;
                case 6:
                    _strFileName = _strFileName + "g";
                    break;
                case 7:
                    _strFileName = _strFileName + "h";
                    break;
                case 8:
                    _strFileName = _strFileName + "i";
                    break;
                case 9:
                    _strFileName = _strFileName + "j";
                    break;
                case 10:
                    _strFileName = _strFileName + "k";
                    break;
                default:
                    break;
            }
        }

        private void button1_Click(object sender, RoutedEventArgs e)
        {
            // Out of browser, the link opens through MyHyperlinkButton, which calls the protected
            // OnClick. In the browser, it opens through HtmlPage.Window.Navigate. Either way the
            // dialog then closes with true.
            if (App.Current.IsRunningOutOfBrowser)
            {
                MyHyperlinkButton hyperlink1 = new MyHyperlinkButton();

                hyperlink1.NavigateUri = new Uri(textBox1.Text);

        
                hyperlink1.TargetName = "_blank";

                hyperlink1.ClickMe();
            }
            else
            {
                System.Windows.Browser.HtmlPage.Window.Navigate(new Uri(textBox1.Text), "_blank");
            }
            this.DialogResult = true;           
        }

        /// <summary>
        /// Image load failures are ignored.
        /// </summary>
        private void Image_ImageFailed(object sender, ExceptionRoutedEventArgs e)
        {

        }
    }
}
