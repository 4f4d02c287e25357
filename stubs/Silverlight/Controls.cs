// Stand-in for Silverlight 5's elements and controls (System.Windows, .Controls, .Shapes, .Input): the
// members that VideoGif and its XAML use; focus and child windows behave as in Silverlight.
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Browser;
using System.Windows.Input;

namespace System.Windows
{
    public class UIElement
    {
        public Visibility Visibility { get; set; }

        public event EventHandler<RoutedEventArgs> GotFocus;
        public event EventHandler<RoutedEventArgs> LostFocus;
        public event EventHandler<MouseEventArgs> MouseEnter;

        internal void RaiseMouseEnter()
        {
            MouseEnter?.Invoke(this, new MouseEventArgs());
        }

        internal bool TakeFocus()
        {
            UIElement old = Deployment.Current._focused;
            if (old != this)
            {
                Deployment.Current._focused = this;
                old?.LostFocus?.Invoke(old, new RoutedEventArgs());
                GotFocus?.Invoke(this, new RoutedEventArgs());
            }
            return true;
        }
    }

    public class FrameworkElement : UIElement
    {
        // for the root of a XAML file: every element that its XAML made
        internal readonly List<FrameworkElement> _elements = new List<FrameworkElement>();
        internal readonly Dictionary<string, string> _values = new Dictionary<string, string>();

        public string Name { get; set; }

        public event EventHandler<RoutedEventArgs> Loaded;
        public event EventHandler<SizeChangedEventArgs> SizeChanged;

        public object FindName(string name)
        {
            return _elements.FirstOrDefault(e => e.Name == name);
        }

        internal void RaiseLoaded()
        {
            foreach (FrameworkElement element in _elements.Prepend(this))
            {
                element.Loaded?.Invoke(element, new RoutedEventArgs());
            }
        }
    }
}

namespace System.Windows.Input
{
    public class MouseEventArgs : RoutedEventArgs
    {
    }
}

namespace System.Windows.Shapes
{
    public class Rectangle : FrameworkElement
    {
    }
}

namespace System.Windows.Controls
{
    public class Control : FrameworkElement
    {
        public bool IsEnabled { get; set; } = true;

        public bool Focus()
        {
            // Always true in this stub. Silverlight's Control.Focus returns false when the control
            // cannot take focus.
            return TakeFocus();
        }
    }

    public class ContentControl : Control
    {
        public object Content { get; set; }
    }

    public class UserControl : Control
    {
    }

    public class Grid : FrameworkElement
    {
    }

    public class StackPanel : FrameworkElement
    {
    }

    public class Image : FrameworkElement
    {
        public event EventHandler<ExceptionRoutedEventArgs> ImageFailed;
    }

    public class WebBrowser : FrameworkElement
    {
    }

    public class Label : ContentControl
    {
    }

    public class TextBox : Control
    {
        public string Text { get; set; } = "";

        public bool IsReadOnly { get; set; }
    }

    public class PasswordBox : Control
    {
        public string Password { get; set; } = "";
    }

    public class ProgressBar : Control
    {
        public double Maximum { get; set; } = 100;

        public double Value { get; set; }
    }

    public class ButtonBase : ContentControl
    {
        public event EventHandler<RoutedEventArgs> Click;

        protected virtual void OnClick()
        {
            Click?.Invoke(this, new RoutedEventArgs());
        }

        internal void RaiseClick()
        {
            OnClick();
        }
    }

    public class Button : ButtonBase
    {
    }

    public class HyperlinkButton : ButtonBase
    {
        public Uri NavigateUri { get; set; }

        public string TargetName { get; set; }

        protected override void OnClick()
        {
            base.OnClick();
            HtmlPage.Window.Navigate(NavigateUri, TargetName);
        }
    }

    public class ChildWindow : ContentControl
    {
        bool? _dialogResult;

        public object Title { get; set; }

        public event EventHandler Closed;

        // Setting it closes the window, unless OnClosing cancels; Closed follows on the dispatcher.
        public bool? DialogResult
        {
            get { return _dialogResult; }
            set
            {
                _dialogResult = value;
                CancelEventArgs e = new CancelEventArgs();
                OnClosing(e);
                if (!e.Cancel && Deployment.Current._windows.Remove(this))
                {
                    Console.WriteLine("Closed: " + Title + " " + value);
                    Deployment.Current.Dispatcher.BeginInvoke(() => Closed?.Invoke(this, EventArgs.Empty));
                }
            }
        }

        public void Show()
        {
            Deployment.Current._windows.Add(this);
            Console.WriteLine("Shown: " + Title);
            Deployment.Current.Dispatcher.BeginInvoke(RaiseLoaded);
        }

        protected virtual void OnClosing(CancelEventArgs e)
        {
        }
    }

    // Answers with the files that the host gave last, once.
    public class OpenFileDialog
    {
        public bool Multiselect { get; set; }

        public string Filter { get; set; }

        public IEnumerable<FileInfo> Files { get; private set; }

        public bool? ShowDialog()
        {
            // Filter and Multiselect are not applied here: every path the host gave is returned.
            // Silverlight's dialog shows only matching files and allows one file unless
            // Multiselect is set.
            Files = Deployment.Current._files.Select(f => new FileInfo(f)).ToList();
            Deployment.Current._files = new string[0];
            return Files.Any();
        }
    }
}
