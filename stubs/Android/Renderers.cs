// Stand-in for Xamarin.Forms' Android renderers: [assembly: ExportRenderer], the renderer base with its
// native Control, PickerRenderer and DatePickerRenderer (an EditText each), and
// Platform.CreateRendererWithContext, which creates the renderer an app registered for an element
// and hands it the element (OnElementChanged), as the Android platform does when it shows one.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Android.Content;
using Android.Widget;

namespace Xamarin.Forms
{
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ExportRendererAttribute : HandlerAttribute
    {
        public ExportRendererAttribute(Type handler, Type target) : base(handler, target)
        {
            ElementType = handler;
            RendererType = target;
        }

        public Type ElementType { get; }
        public Type RendererType { get; }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    public class ElementChangedEventArgs<TElement> : EventArgs where TElement : Element
    {
        public ElementChangedEventArgs(TElement oldElement, TElement newElement)
        {
            OldElement = oldElement;
            NewElement = newElement;
        }

        public TElement OldElement { get; }
        public TElement NewElement { get; }
    }

    public interface IVisualElementRenderer
    {
        VisualElement Element { get; }
        void SetElement(VisualElement element);
    }

    public abstract class ViewRenderer<TView, TNativeView> : IVisualElementRenderer
        where TView : View where TNativeView : global::Android.Views.View
    {
        protected ViewRenderer(Context context) => Context = context;

        protected Context Context { get; }
        public TView Element { get; private set; }
        public TNativeView Control { get; private set; }

        VisualElement IVisualElementRenderer.Element => Element;

        public void SetElement(VisualElement element)
        {
            var old = Element;
            Element = (TView)element;
            OnElementChanged(new ElementChangedEventArgs<TView>(old, Element));
        }

        protected virtual void OnElementChanged(ElementChangedEventArgs<TView> e) { }

        protected void SetNativeControl(TNativeView control) => Control = control;
    }

    public class PickerRenderer : ViewRenderer<Picker, EditText>
    {
        public PickerRenderer(Context context) : base(context) { }

        protected override void OnElementChanged(ElementChangedEventArgs<Picker> e)
        {
            if (e.NewElement != null && Control == null)
                SetNativeControl(new EditText(Context));
            base.OnElementChanged(e);
        }
    }

    public class DatePickerRenderer : ViewRenderer<DatePicker, EditText>
    {
        public DatePickerRenderer(Context context) : base(context) { }

        protected override void OnElementChanged(ElementChangedEventArgs<DatePicker> e)
        {
            if (e.NewElement != null && Control == null)
                SetNativeControl(new EditText(Context));
            base.OnElementChanged(e);
        }
    }

    public static class Platform
    {
        static Dictionary<Type, Type> renderers = new Dictionary<Type, Type>();

        /// <summary>Collects the [assembly: ExportRenderer] registrations (Forms.Init calls it).</summary>
        internal static void Register(IEnumerable<Assembly> assemblies)
            => renderers = assemblies.SelectMany(a => a.GetCustomAttributes<ExportRendererAttribute>())
                .GroupBy(r => r.ElementType).ToDictionary(g => g.Key, g => g.Last().RendererType);

        /// <summary>Creates the renderer registered for the element's type (or a base type) and gives it
        /// the element; null when the app registered none.</summary>
        public static IVisualElementRenderer CreateRendererWithContext(VisualElement element, Context context)
        {
            for (var type = element.GetType(); type != null; type = type.BaseType)
            {
                if (renderers.TryGetValue(type, out var rendererType))
                {
                    var renderer = (IVisualElementRenderer)Activator.CreateInstance(rendererType, context);
                    renderer.SetElement(element);
                    return renderer;
                }
            }
            // Xamarin.Forms falls back to its own built-in renderers, and finally to a default
            // renderer, when the app registered none for the element. This stub knows only the
            // app's [assembly: ExportRenderer] registrations, so it gives null instead.
            return null;
        }
    }
}
