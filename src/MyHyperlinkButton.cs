using System.Windows;
using System.Windows.Controls;



namespace VideoGif
{
    /// <summary>
    /// Exposes the protected OnClick so code can open NavigateUri as a user click would.
    /// </summary>
    public class MyHyperlinkButton : HyperlinkButton
    {
        public void ClickMe()
        {
            // call the protected OnClick method in the base class to open the link
            base.OnClick();
        }
    }

}
