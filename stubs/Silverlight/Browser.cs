// Stand-in for Silverlight's HTML bridge (System.Windows.Browser), which prints what a browser would show,
// and for its IsolatedStorageSettings.
using System.Collections.Generic;

namespace System.Windows.Browser
{
    public static class HtmlPage
    {
        public static HtmlWindow Window { get; } = new HtmlWindow();
    }

    public class HtmlWindow
    {
        public object Eval(string code)
        {
            Console.WriteLine("Eval: " + code);
            return null;
        }

        public void Navigate(Uri navigateToUri, string target)
        {
            Console.WriteLine("Navigate: " + navigateToUri + " " + target);
        }
    }
}

namespace System.IO.IsolatedStorage
{
    public class IsolatedStorageSettings : Dictionary<string, object>
    {
        public static IsolatedStorageSettings ApplicationSettings { get; } = new IsolatedStorageSettings();
    }
}
