// Stand-in for Xamarin.Essentials' Android Platform hooks (the served package throws off a
// phone): MainActivity calls Init from OnCreate; there are no Android types here and nothing
// to set up.
namespace Xamarin.Essentials
{
    public static class Platform
    {
        /// <summary>What the Android head handed to Init (its Activity or Application), if any.</summary>
        public static object CurrentActivity { get; private set; }

        public static void Init(object activity, object bundle = null)
        {
            CurrentActivity = activity;
        }

        /// <summary>Forwarded permission answers; permissions are always granted here, so they
        /// are accepted and ignored. <paramref name="grantResults"/> is an object so that both an
        /// int[] and an array of an Android Permission enum can be passed.</summary>
        public static void OnRequestPermissionsResult(int requestCode, string[] permissions, object grantResults)
        {
        }
    }
}
