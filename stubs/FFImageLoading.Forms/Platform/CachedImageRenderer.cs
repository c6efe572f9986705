// Stand-in for FFImageLoading's Android renderer entry point (Xamarin.FFImageLoading.Forms is
// not served by the registry here), for the Android head's MainActivity.OnCreate. CachedImage is
// a plain Image here, drawn by whatever draws Images, so Init has nothing to register.
namespace FFImageLoading.Forms.Platform
{
    public static class CachedImageRenderer
    {
        public static bool IsInitialized { get; private set; }

        public static void Init(bool? enableFastRenderer = null)
        {
            IsInitialized = true;
        }
    }
}
