/*
 * Registers a renderer for every Xamarin.Forms DatePicker on Android that hides the native
 * control's background underline after base setup, by tinting the background transparent on
 * Lollipop and later or applying a transparent color filter on older versions.
 */
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Dalvodex.App;
using Dalvodex.App.Droid.Renderers;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(Xamarin.Forms.DatePicker), typeof(BorderlessDatePickerRenderer))]
namespace Dalvodex.App.Droid.Renderers
{
    public class BorderlessDatePickerRenderer : DatePickerRenderer
    {
        private global::Android.Content.Context context;

        public BorderlessDatePickerRenderer(global::Android.Content.Context context) : base(context)
        {
            this.context = context;
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.DatePicker> e)
        {
            base.OnElementChanged(e);

            // Styling is skipped when the base class has not created a native view yet or when the
            // element is being detached, since NewElement is null then.
            if (Control == null || e.NewElement == null)
            {
                return;
            }

            // BackgroundTintList only exists from API 21, so older devices take the color filter
            // branch instead.
            if (global::Android.OS.Build.VERSION.SdkInt >= global::Android.OS.BuildVersionCodes.Lollipop)
            {
                Control.BackgroundTintList = global::Android.Content.Res.ColorStateList.ValueOf(global::Android.Graphics.Color.Transparent);
            }
            else
            {
                Control.Background.SetColorFilter(AndroidX.Core.Graphics.BlendModeColorFilterCompat.CreateBlendModeColorFilterCompat(global::Android.Graphics.Color.Transparent.ToArgb(), AndroidX.Core.Graphics.BlendModeCompat.SrcAtop));
            }
        }
    }
}
