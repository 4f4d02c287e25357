/*
 * Asks for a user name and password, sends them as query parameters in an HTTP GET to a login
 * endpoint, and closes with a result that depends on the reply. OKButton_Click rejects empty
 * fields before calling Connect, which starts an asynchronous read. webClient_OpenReadCompleted
 * reads the whole reply as text, and only the exact string "success" counts as a successful login.
 * Either outcome sets the App's shared message text, raises MessageBoxChange and records in
 * _bIsNeedResetLogin whether the login must be retried. Success also writes the user name to
 * Data.txt in isolated storage.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.IO.IsolatedStorage;
using System.Net;

namespace VideoGif
{
	public partial class Login : ChildWindow
	{
        IsolatedStorageSettings appSettings = IsolatedStorageSettings.ApplicationSettings;
        EventArgs e2 = new EventArgs();

        /// <summary>
        /// True after a rejected login and false after an accepted one; a request that fails with
        /// an error leaves it unchanged.
        /// </summary>
        public bool _bIsNeedResetLogin { get; set; }
        bool _bIsConnectHttp = false;
        public string strValue = "";

        /// <summary>
        /// Raised once for each answered request, after _AppMessageContent has been set, so
        /// handlers can read the new text.
        /// </summary>
        public event EventHandler<EventArgs> MessageBoxChange;

		public Login()
		{
			this.InitializeComponent();
            this.Title = (Application.Current as App).strbinding.strLogin;
		}

        public void Connect(string strUserName,string strUserPassword)     
        {
            // Escaping keeps characters such as & or = inside a credential from splitting the
            // query string, so a&b is sent as a%26b. A null input is sent as an empty value.
            string userName = Uri.EscapeDataString(strUserName ?? "");
            string userPassword = Uri.EscapeDataString(strUserPassword ?? "");

            string strPara = string.Format("?username={0}&password={1}", userName, userPassword);

            string uri = "http://www.photo-gallery.example/social-galleries/index.php/login2/" + strPara;
            WebClient client = new WebClient();
            client.OpenReadCompleted += new OpenReadCompletedEventHandler(webClient_OpenReadCompleted);
            client.OpenReadAsync(new Uri(uri, UriKind.Absolute));
        }  

        /// <summary>
        /// On a transport error only a localized error box appears. DialogResult,
        /// _bIsNeedResetLogin and the message text stay as they were, so the window remains open
        /// for another try.
        /// </summary>
        void webClient_OpenReadCompleted(object sender, OpenReadCompletedEventArgs e)     
        {     
            string str;     
            if (e.Error == null)     
            {     
                StreamReader reader = new StreamReader(e.Result);     
                str = reader.ReadToEnd();
                reader.Close();
                // The comparison is exact and case-sensitive, so any other reply, including one
                // with a trailing newline, is treated as a failed login.
                if (str == "success")     
                {
                    string strUserName = txtUser.Text;
                    
                    _bIsNeedResetLogin = false;
                    base.DialogResult = true;
                    _bIsConnectHttp = false;
                    strValue = "Login Successful, You may click save \nbutton to save your photo.";
                    (Application.Current as App)._AppMessageContent = (Application.Current as App).strbinding.strLoginSuccess;
                    this.MessageBoxChange(this, e2);

                    using (IsolatedStorageFile iso = IsolatedStorageFile.GetUserStoreForApplication())
                    {
                        // FileMode.Create replaces any earlier Data.txt, so only the most recently
                        // accepted user name is kept.
                        using (IsolatedStorageFileStream stream = new IsolatedStorageFileStream("Data.txt", FileMode.Create, iso))
                        {
                            using (StreamWriter writer = new StreamWriter(stream))
                            {
                                // This local strValue hides the field. The line stores the user
                                // name with an empty password part, so user demo is written as
                                // UserName:demo;Password:;
                                string strValue = "UserName:" + strUserName + ";" + "Password:" + ";";
                                writer.WriteLine(strValue);
                                writer.Close();
                                iso.Dispose();
                            }
                        }
                    }
                }
                else
                {
                    _bIsNeedResetLogin = true;
                    _bIsConnectHttp = false;
                    strValue = "Username and/or password is wrong.\nmake sure you received your email \nand activate your account.";
                    (Application.Current as App)._AppMessageContent = (Application.Current as App).strbinding.strLoginFailed;
                    this.MessageBoxChange(this, e2);
                    base.DialogResult = false;
                }
            }     
            else
            {
                MessageBox.Show((Application.Current as App).strbinding.strError);
            }
        }     

		private void OKButton_Click(object sender, RoutedEventArgs e)
		{
            if (txtUser.Text == "")
            {
                string strError = (Application.Current as App).strbinding.strUserNameError;
                MessageBox.Show(strError);
                return;
            }

            if (txtPass.Password == "")
            {
                string strError = (Application.Current as App).strbinding.strUserPasswordError;
                MessageBox.Show(strError);
                return;
            }
            Connect(txtUser.Text, txtPass.Password);
		}

		private void CancelButton_Click(object sender, RoutedEventArgs e)
		{
			base.DialogResult = false;
		}
	}
}
