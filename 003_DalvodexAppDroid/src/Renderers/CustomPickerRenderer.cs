/*
 * Replaces the default Android renderer for every Xamarin.Forms Picker and clears the native
 * control's underline after base setup, by tinting its background transparent on API 21 and above
 * or by setting a transparent SrcAtop color filter below that.
 */
using Android.Content;
using Android.Content.Res;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Dalvodex.App;
using Dalvodex.App.Droid.Renderers;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(Picker), typeof(CustomPickerRenderer))]
namespace Dalvodex.App.Droid.Renderers
{
    public class CustomPickerRenderer : PickerRenderer
    {
        private global::Android.Content.Context context;

        public CustomPickerRenderer(global::Android.Content.Context context) : base(context)
        {
            this.context = context;
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Picker> e)
        {
            base.OnElementChanged(e);

            // Runs only once the base class has created Control and a new element is attached, so
            // nothing is changed on detach.
            if (Control == null || e.NewElement == null)
            {
                return;
            }

            if (global::Android.OS.Build.VERSION.SdkInt >= global::Android.OS.BuildVersionCodes.Lollipop)
            {
                // A single-color state list applies the transparent tint in every view state, such
                // as focused, pressed or default.
                Control.BackgroundTintList = global::Android.Content.Res.ColorStateList.ValueOf(global::Android.Graphics.Color.Transparent);
            }
            else
            {
                Control.Background.SetColorFilter(AndroidX.Core.Graphics.BlendModeColorFilterCompat.CreateBlendModeColorFilterCompat(global::Android.Graphics.Color.Transparent.ToArgb(), AndroidX.Core.Graphics.BlendModeCompat.SrcAtop));
            }
        }
    }
}
