/*
 * Picks the UI culture once at startup from the current culture's language, then makes MainPage
 * the root visual. Unhandled exceptions outside the debugger are marked handled, so the app keeps
 * running, and are reported to the hosting page as a JavaScript error on a later dispatcher pass.
 * One Strings instance lives here, and Upload reads its text through Application.Current.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using VideoGif;
using System.Threading;
using System.Windows.Browser;
using System.Globalization;
using VideoGif.Resources;

namespace VideoGif
{
    public partial class App : Application
    {

        public App()
        {
            // Handlers are attached before InitializeComponent, so Startup is already subscribed
            // when the application starts.
            this.Startup += this.Application_Startup;
            this.Exit += this.Application_Exit;
            this.UnhandledException += this.Application_UnhandledException;

            InitializeComponent();
        }

        public string _AppMessageContent
        {
            get;
            set;
        }

		/// <summary>
		/// Single shared instance; Upload reads strUpload and strError from it via
		/// (Application.Current as App).
		/// </summary>
		public Resources.Strings strbinding = new Resources.Strings();
		
		private void Application_Startup(object sender, StartupEventArgs e)
        {
			// Lowercasing lets the full-name checks below match however the platform cases the
			// name, e.g. "de-AT" becomes "de-at". An empty name, the invariant culture, skips the
			// whole block and leaves CurrentUICulture unchanged.
			string strlanguage = Thread.CurrentThread.CurrentCulture.Name.ToLower();
            if (strlanguage.Length > 0)
            {
				// Matching is on the two-letter prefix, so any regional variant maps to one fixed
				// culture, e.g. "de-ch" becomes de-DE.
				if(strlanguage.Substring(0,2)=="de")
				{
					CultureInfo ci1=new CultureInfo("de-DE");
					Thread.CurrentThread.CurrentUICulture=ci1;
				}
				else if(strlanguage.Substring(0,2)=="fr")
				{
					CultureInfo ci1=new CultureInfo("fr-FR");
					Thread.CurrentThread.CurrentUICulture=ci1;
				}
				else if(strlanguage.Substring(0,2)=="es")
				{
					CultureInfo ci1=new CultureInfo("es-ES");
					Thread.CurrentThread.CurrentUICulture=ci1;
				}
				else if(strlanguage.Substring(0,2)=="pt")
				{
					CultureInfo ci1=new CultureInfo("pt-PT");
					Thread.CurrentThread.CurrentUICulture=ci1;
				}
				else if(strlanguage.Substring(0,2)=="tr")
				{
					CultureInfo ci1=new CultureInfo("tr-TR");
					Thread.CurrentThread.CurrentUICulture=ci1;
				}
                else if (strlanguage.Substring(0, 2) == "hu")
                {
                    CultureInfo ci1 = new CultureInfo("hu-hu");
                    Thread.CurrentThread.CurrentUICulture = ci1;
                }
                else if (strlanguage.Substring(0, 2) == "ru")
                {
                    CultureInfo ci1 = new CultureInfo("ru-ru");
                    Thread.CurrentThread.CurrentUICulture = ci1;
                }
				else if (strlanguage == "zh-cn")
				{
                    CultureInfo ci1 = new CultureInfo("zh-cn");
                    Thread.CurrentThread.CurrentUICulture = ci1;
				}
				else if (strlanguage == "zh-tw" || strlanguage == "zh-hk")
				{
                    CultureInfo ci1 = new CultureInfo("zh-tw");
                    Thread.CurrentThread.CurrentUICulture = ci1;
				}
				else
				{
					CultureInfo ci1=new CultureInfo("en-US");
					Thread.CurrentThread.CurrentUICulture=ci1;
				}
            }
            // Created only after CurrentUICulture is set, so MainPage is built under the chosen UI
            // culture.
            this.RootVisual = new MainPage();
        }

        private void Application_Exit(object sender, EventArgs e)
        {
       
        }

        private void Application_UnhandledException(object sender, ApplicationUnhandledExceptionEventArgs e)
        {
            // If the app is running outside of the debugger then report the exception using
            // the browser's exception mechanism. On IE this will display it a yellow alert 
            // icon in the status bar and Firefox will display a script error.
            if (!System.Diagnostics.Debugger.IsAttached)
            {

                // NOTE: This will allow the application to continue running after an exception has been thrown
                // but not handled. 
                e.Handled = true;
                // Reporting is queued on the dispatcher instead of running inside the exception
                // callback.
                Deployment.Current.Dispatcher.BeginInvoke(delegate { ReportErrorToDOM(e); });
            }
        }
        private void ReportErrorToDOM(ApplicationUnhandledExceptionEventArgs e)
        {
            try
            {
                string errorMsg = e.ExceptionObject.Message + e.ExceptionObject.StackTrace;
                // Double quotes become apostrophes and CRLF becomes a literal backslash-n, so the
                // text can sit inside the double-quoted JavaScript string built below without
                // ending it early.
                errorMsg = errorMsg.Replace('"', '\'').Replace("\r\n", @"\n");


                // Throwing in the page's script context makes the browser show a script error. Any
                // failure here is swallowed so reporting never raises a second exception.
                HtmlPage.Window.Eval("throw new Error(\"Unhandled Error in Silverlight Application " + errorMsg + "\");");
            }
            catch (Exception)
            {
            }
        }
    }
}
