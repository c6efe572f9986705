// Stand-in for Xamarin.KeyboardHelper's Android initialisation (the package is not served by the
// registry here), for the Android head's MainActivity.OnCreate. There are no Android types
// here, so it takes the Activity as an object; there is nothing to set up.
namespace Xamarin.KeyboardHelper.Platform.Droid
{
    public static class Effects
    {
        public static void Init(object activity)
        {
        }
    }
}
