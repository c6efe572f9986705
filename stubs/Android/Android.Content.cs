// Stand-in for Mono.Android's Android.Content (Context, Intent), Android.Content.PM (ConfigChanges)
// and Android.Content.Res (ColorStateList).
using System;

namespace Android.Content
{
    /// <summary>
    /// Empty in this stub. Android's Context gives access to resources and system services and can
    /// start activities.
    /// </summary>
    public abstract class Context { }

    public class Intent
    {
        public Intent(Context packageContext, Type type)
        {
            PackageContext = packageContext;
            ComponentType = type;
        }

        public Context PackageContext { get; }

        /// <summary>The activity class the intent names.</summary>
        public Type ComponentType { get; }
    }
}

namespace Android.Content.PM
{
    [Flags]
    public enum ConfigChanges
    {
        Orientation = 0x80,
        ScreenLayout = 0x100,
        UiMode = 0x200,
        ScreenSize = 0x400,
        SmallestScreenSize = 0x800,
    }
}

namespace Android.Content.Res
{
    public class ColorStateList
    {
        ColorStateList(Graphics.Color color) => DefaultColor = color.ToArgb();

        public int DefaultColor { get; }

        public static ColorStateList ValueOf(Graphics.Color color) => new ColorStateList(color);
    }
}
