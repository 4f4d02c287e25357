/*
 * Keeps an advertising child window open until the user has clicked into its embedded web browser.
 * A covering rectangle must first receive the mouse, which hides it and marks the mouse as
 * entered. After that, the browser's next GotFocus counts as a click: it sets the click flag and
 * starts a one-second timer whose tick closes the window with a true result. OnClosing cancels any
 * close while the click flag is false, and LostFocus clears that flag again.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using System.Windows.Threading;

namespace VideoGif
{
	public partial class Adver : ChildWindow
	{
        bool _bIsClickAdver = false;
        bool _bIsMouseEnter = false;
        public bool _bForeverNotClose = false;
        Rect rect = new Rect(47, 30, 0, 0);

        DispatcherTimer _timer = new DispatcherTimer();

		public Adver()
		{
			this.InitializeComponent();
            // The close comes one second after the click, and the tick stops the timer first so
            // that it fires only once.
            _timer.Interval = new TimeSpan(0, 0, 0, 1);
            _timer.Tick += new EventHandler(_timer_Tick);
		}

        void _timer_Tick(object sender,EventArgs args)
        {
            _timer.Stop();
            base.DialogResult = true;
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            base.OnClosing(e);
            if (_bForeverNotClose == true)
            {
                e.Cancel =true;
            }
            if (_bIsClickAdver == false)
            {
                e.Cancel = true;
            }
            else
            {
                e.Cancel = false;
            }
        }

        private void webBrowser1_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            rect.Width =e.NewSize.Width;
            rect.Height =e.NewSize.Height;
        }

        
        private void webBrowser1_GotFocus(object sender, RoutedEventArgs e)
        {
            if (_bIsMouseEnter == true)
            {
                _bIsClickAdver = true;
                _timer.Start();
            }
        }

        private void webBrowser1_LostFocus(object sender, RoutedEventArgs e)
        {
            _bIsClickAdver = false;
        }

        private void rectangle1_MouseEnter(object sender, MouseEventArgs e)
        {
            if (_bForeverNotClose == true)
            {
                return;
            }
            // Focus moves to the button first, so a later click in the browser moves focus into it
            // and raises GotFocus.
            button1.Focus();
            _bIsMouseEnter =true;
            (sender as Rectangle).Visibility = System.Windows.Visibility.Collapsed;
        }
	}
}
