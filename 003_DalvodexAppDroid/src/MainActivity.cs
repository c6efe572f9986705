using Acr.UserDialogs;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace Dalvodex.App.Droid
{
    /// <summary>
    /// The activity that hosts the Forms app (SplashActivity starts it): initialises the libraries
    /// the app uses, then loads the app.
    /// </summary>
    [Activity(Label = "Dalvodex", Theme = "@style/MainTheme", ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation | ConfigChanges.UiMode | ConfigChanges.ScreenLayout | ConfigChanges.SmallestScreenSize)]
    public class MainActivity : FormsAppCompatActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            Xamarin.Essentials.Platform.Init(this, savedInstanceState);
            Rg.Plugins.Popup.Popup.Init(this);
            UserDialogs.Init(this);
            FFImageLoading.Forms.Platform.CachedImageRenderer.Init(enableFastRenderer: true);
            Xamarin.KeyboardHelper.Platform.Droid.Effects.Init(this);
            Forms.Init(this, savedInstanceState);
            LoadApplication(new App());
        }

        /// <summary>Back closes the top popup first, then does what Forms does.</summary>
        public override void OnBackPressed() => Rg.Plugins.Popup.Popup.SendBackPressed(base.OnBackPressed);
    }
}
