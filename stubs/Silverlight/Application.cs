// Stand-in for the Silverlight 5 runtime (System.Windows): the application, its plug-in instance, the XAML
// loader and the small types that VideoGif calls. Nothing is laid out or drawn.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Xml.Linq;

namespace System.Windows
{
    public class Application
    {
        UIElement _rootVisual;

        public Application()
        {
            Current = this;
        }

        public static Application Current { get; private set; }

        public bool IsRunningOutOfBrowser { get; internal set; }

        public UIElement RootVisual
        {
            get { return _rootVisual; }
            set
            {
                _rootVisual = value;
                Deployment.Current.Dispatcher.BeginInvoke((value as FrameworkElement).RaiseLoaded);
            }
        }

        public event EventHandler<StartupEventArgs> Startup;
        public event EventHandler Exit;
        public event EventHandler<ApplicationUnhandledExceptionEventArgs> UnhandledException;

        internal void RaiseStartup()
        {
            Startup?.Invoke(this, new StartupEventArgs());
        }

        internal void RaiseExit()
        {
            Exit?.Invoke(this, EventArgs.Empty);
        }

        internal bool RaiseUnhandledException(Exception exception)
        {
            ApplicationUnhandledExceptionEventArgs e = new ApplicationUnhandledExceptionEventArgs(exception);
            UnhandledException?.Invoke(this, e);
            return e.Handled;
        }

        // Builds the tree of the embedded XAML: the root's attributes go onto the component, each element
        // below it is made from the presentation, sdk or clr-namespace xmlns and kept with the component.
        public static void LoadComponent(object component, Uri resourceLocator)
        {
            string name = resourceLocator.OriginalString.Split(";component/")[1];
            using (Stream stream = component.GetType().Assembly.GetManifestResourceStream(name))
            {
                XElement root = XElement.Load(stream);
                Apply(component, root, component);
                foreach (XElement child in root.Elements())
                {
                    Load(child, component);
                }
            }
        }

        static void Load(XElement element, object component)
        {
            // property elements such as Grid.RowDefinitions are layout only
            if (element.Name.LocalName.Contains('.'))
            {
                return;
            }
            string ns = element.Name.NamespaceName;
            string clr = ns.StartsWith("clr-namespace:") ? ns.Substring(14).Split(';')[0] : null;
            Type type = typeof(UIElement).Assembly.GetTypes().Concat(component.GetType().Assembly.GetTypes())
                .First(t => t.Name == element.Name.LocalName && (clr == null ? t.Namespace.StartsWith("System.Windows") : t.Namespace == clr));
            FrameworkElement created = (FrameworkElement)Activator.CreateInstance(type);
            Apply(created, element, component);
            (component as FrameworkElement)._elements.Add(created);
            foreach (XElement child in element.Elements())
            {
                Load(child, component);
            }
        }

        static void Apply(object target, XElement element, object component)
        {
            foreach (XAttribute attribute in element.Attributes().Where(a => !a.IsNamespaceDeclaration && a.Name.LocalName != "Class"))
            {
                string name = attribute.Name.LocalName;
                EventInfo e = target.GetType().GetEvent(name);
                PropertyInfo property = target.GetType().GetProperty(name);
                if (e != null)
                {
                    e.AddEventHandler(target, Delegate.CreateDelegate(e.EventHandlerType, component, attribute.Value));
                }
                else if (property != null && property.CanWrite)
                {
                    property.SetValue(target, Convert.ChangeType(attribute.Value, property.PropertyType, CultureInfo.InvariantCulture));
                }
                else if (target is FrameworkElement frameworkElement)
                {
                    // look and layout, such as Margin or Grid.Row, kept as plain values
                    frameworkElement._values[name] = attribute.Value;
                }
            }
        }
    }

    // One plug-in instance: its dispatcher, its open child windows, its focus and the file dialog's answer.
    public class Deployment
    {
        internal readonly List<ChildWindow> _windows = new List<ChildWindow>();
        internal UIElement _focused;
        internal string[] _files = new string[0];

        public static Deployment Current { get; internal set; } = new Deployment();

        public Dispatcher Dispatcher { get; } = new Dispatcher();
    }

    public class StartupEventArgs : EventArgs
    {
    }

    public class ApplicationUnhandledExceptionEventArgs : EventArgs
    {
        public ApplicationUnhandledExceptionEventArgs(Exception ex)
        {
            ExceptionObject = ex;
        }

        public Exception ExceptionObject { get; }

        public bool Handled { get; set; }
    }

    public class RoutedEventArgs : EventArgs
    {
    }

    public class ExceptionRoutedEventArgs : RoutedEventArgs
    {
    }

    public class SizeChangedEventArgs : RoutedEventArgs
    {
        /// <summary>
        /// Always a zero size here, since this stub's Size has no setters or constructor, unlike
        /// Silverlight's.
        /// </summary>
        public Size NewSize { get; }
    }

    public struct Size
    {
        public double Width { get; }

        public double Height { get; }
    }

    public struct Rect
    {
        /// <summary>
        /// x and y are ignored here, whereas Silverlight's Rect keeps them as X and Y.
        /// </summary>
        public Rect(double x, double y, double width, double height)
        {
            Width = width;
            Height = height;
        }

        public double Width { get; set; }

        public double Height { get; set; }
    }

    public enum Visibility
    {
        Visible,
        Collapsed
    }

    public static class MessageBox
    {
        public static void Show(string messageBoxText)
        {
            // Prints the text and returns at once, unlike Silverlight, whose MessageBox.Show shows
            // a modal dialog and returns a MessageBoxResult.
            Console.WriteLine("MessageBox: " + messageBoxText);
        }
    }
}

namespace System.Windows.Ink
{
    public class Stroke
    {
    }
}

namespace System.Windows.Media.Animation
{
    /// <summary>
    /// Empty here, while Silverlight's Storyboard has Begin, Stop and child animations.
    /// </summary>
    public class Storyboard
    {
    }
}
