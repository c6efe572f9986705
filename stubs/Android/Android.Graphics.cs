// Stand-in for Mono.Android's Android.Graphics (Color, ColorFilter) and Android.Graphics.Drawables
// (Drawable), and for AndroidX.Core's BlendModeColorFilterCompat.
namespace Android.Graphics
{
    public readonly struct Color
    {
        readonly int argb;

        public Color(int argb) => this.argb = argb;

        public static Color Transparent => new Color(0);

        public int ToArgb() => argb;
    }

    public class ColorFilter
    {
        /// <summary>
        /// Android's ColorFilter has no constructor taking a color and mode and does not expose
        /// them. This stub keeps both so they can be read back.
        /// </summary>
        public ColorFilter(int color, AndroidX.Core.Graphics.BlendModeCompat mode)
        {
            Color = color;
            Mode = mode;
        }

        public int Color { get; }
        public AndroidX.Core.Graphics.BlendModeCompat Mode { get; }
    }
}

namespace Android.Graphics.Drawables
{
    public class Drawable
    {
        public ColorFilter ColorFilter { get; private set; }

        public virtual void SetColorFilter(ColorFilter colorFilter) => ColorFilter = colorFilter;
    }
}

namespace AndroidX.Core.Graphics
{
    public enum BlendModeCompat
    {
        SrcAtop,
    }

    public static class BlendModeColorFilterCompat
    {
        public static Android.Graphics.ColorFilter CreateBlendModeColorFilterCompat(int color, BlendModeCompat blendModeCompat)
            => new Android.Graphics.ColorFilter(color, blendModeCompat);
    }
}
