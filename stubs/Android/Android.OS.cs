// Stand-in for Mono.Android's Android.OS: Bundle and Build.VERSION.SdkInt.
namespace Android.OS
{
    public sealed class Bundle { }

    public enum BuildVersionCodes
    {
        Lollipop = 21,
        Tiramisu = 33,
    }

    public static class Build
    {
        public static class VERSION
        {
            /// <summary>The phone's API level: Android 13 unless a test sets another (the stand-in
            /// alone can set it).</summary>
            public static BuildVersionCodes SdkInt { get; set; } = BuildVersionCodes.Tiramisu;
        }
    }
}
