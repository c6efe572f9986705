/*
 * Launcher activity that shows the splash theme and at once starts MainActivity; NoHistory drops
 * it from the back stack so Back does not return to it.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;

namespace Dalvodex.App.Droid
{
    [Activity(Label = "Dalvodex", Theme = "@style/SplashTheme", MainLauncher = true, NoHistory = true, ConfigurationChanges = ConfigChanges.ScreenSize)]
    public class SplashActivity : Activity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            StartActivity(new Android.Content.Intent(Android.App.Application.Context, typeof(MainActivity)));
        }
    }
}
