// Stand-in for Rg.Plugins.Popup's PopupPage (the package is not served by the registry here): a
// ContentPage shown on Xamarin.Forms' modal stack by PopupNavigation, so whatever shows the top
// modal page (the console device) shows the popup.
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Pages
{
    public class PopupPage : ContentPage
    {
        public static readonly BindableProperty CloseWhenBackgroundIsClickedProperty =
            BindableProperty.Create(nameof(CloseWhenBackgroundIsClicked), typeof(bool), typeof(PopupPage), true);

        /// <summary>Whether a click outside the popup's content closes it (there is no such click here).</summary>
        public bool CloseWhenBackgroundIsClicked
        {
            get => (bool)GetValue(CloseWhenBackgroundIsClickedProperty);
            set => SetValue(CloseWhenBackgroundIsClickedProperty, value);
        }

        /// <summary>A popup does not handle the back button by default: answers false, and the
        /// caller (Popup.SendBackPressed, or whoever sent it) closes the popup.</summary>
        protected override bool OnBackButtonPressed() => false;
    }
}
