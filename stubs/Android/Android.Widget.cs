// Stand-in for Mono.Android's Android.Views.View and Android.Widget.EditText: the native field a
// Picker or DatePicker renderer styles (background tint and background drawable).
using Android.Content;
using Android.Content.Res;
using Android.Graphics.Drawables;

namespace Android.Views
{
    public class View
    {
        public View(Context context) => Context = context;

        public Context Context { get; }
        public ColorStateList BackgroundTintList { get; set; }
        public Drawable Background { get; set; } = new Drawable();
    }
}

namespace Android.Widget
{
    public class TextView : Views.View
    {
        public TextView(Context context) : base(context) { }
    }

    public class EditText : TextView
    {
        public EditText(Context context) : base(context) { }
    }
}
