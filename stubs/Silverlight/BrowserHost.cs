// The plug-in's side of the Silverlight stand-in: it starts the application and delivers what a browser's
// input would (click, type, mouse enter, focus, the file dialog's answer). stubs/Host and the tests use it.
using System.Linq;
using System.Windows.Controls;

namespace System.Windows
{
    public static class BrowserHost
    {
        public static ChildWindow TopWindow
        {
            get { return Deployment.Current._windows.LastOrDefault(); }
        }

        public static void Start(Application app, bool outOfBrowser)
        {
            Deployment.Current = new Deployment();
            app.IsRunningOutOfBrowser = outOfBrowser;
            app.RaiseStartup();
        }

        // Runs the dispatcher on the calling thread until done() holds or the seconds are up.
        public static bool Run(Func<bool> done, double seconds)
        {
            return Deployment.Current.Dispatcher.Run(done, seconds);
        }

        public static void Exit()
        {
            Application.Current.RaiseExit();
        }

        // Names are looked up in the top open child window, else the root visual.
        public static UIElement Find(string name)
        {
            return (TopWindow ?? (FrameworkElement)Application.Current.RootVisual).FindName(name) as UIElement;
        }

        public static void Click(string name)
        {
            Deliver(name, e => (e as ButtonBase).RaiseClick());
        }

        public static void Type(string name, string text)
        {
            Deliver(name, e =>
            {
                if (e is TextBox textBox)
                {
                    textBox.Text = text;
                }
                else
                {
                    ((PasswordBox)e).Password = text;
                }
            });
        }

        public static void Enter(string name)
        {
            Deliver(name, e => e.RaiseMouseEnter());
        }

        public static void Focus(string name)
        {
            Deliver(name, e => e.TakeFocus());
        }

        public static void Files(params string[] paths)
        {
            Deployment.Current.Dispatcher.BeginInvoke(() => Deployment.Current._files = paths);
        }

        // Prints the root visual and each open child window, with every named element, its type and state.
        public static void Tree()
        {
            Deployment.Current.Dispatcher.BeginInvoke(() =>
            {
                foreach (FrameworkElement root in Deployment.Current._windows.Prepend((FrameworkElement)Application.Current.RootVisual))
                {
                    Console.WriteLine(root.GetType().Name + (root is ChildWindow window ? " \"" + window.Title + "\"" : ""));
                    foreach (FrameworkElement e in root._elements.Where(e => e.Name != null))
                    {
                        object state = e switch
                        {
                            TextBox textBox => textBox.Text,
                            PasswordBox passwordBox => new string('*', passwordBox.Password.Length),
                            ProgressBar progressBar => progressBar.Value + "/" + progressBar.Maximum,
                            ContentControl contentControl => contentControl.Content,
                            _ => null
                        };
                        Console.WriteLine("  " + e.Name + " " + e.GetType().Name + " " + e.Visibility + ((e as Control)?.IsEnabled == false ? " disabled " : " ") + state);
                    }
                }
            });
        }

        // Input reaches an element later, on the dispatcher, and only while it is visible and enabled.
        static void Deliver(string name, Action<UIElement> input)
        {
            Deployment.Current.Dispatcher.BeginInvoke(() =>
            {
                UIElement e = Find(name);
                if (e != null && e.Visibility == Visibility.Visible && (e as Control)?.IsEnabled != false)
                {
                    input(e);
                }
            });
        }
    }
}
