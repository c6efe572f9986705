// Stand-in for Xamarin.KeyboardHelper's Android initialisation (the package is not served by the
// registry here), for the Android head's MainActivity.OnCreate. There are no Android types
// here, so it takes the Activity as an object and only records it.
namespace Xamarin.KeyboardHelper.Platform.Droid
{
    public static class Effects
    {
        /// <summary>What the Android head handed to Init (its Activity), if any.</summary>
        public static object Activity { get; private set; }

        public static void Init(object activity)
        {
            Activity = activity;
        }
    }
}
