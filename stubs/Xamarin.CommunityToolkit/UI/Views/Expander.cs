// Stand-in for Xamarin.CommunityToolkit's Expander (the package is not served by the registry
// here): a plain StackLayout whose children are the Header and, while IsExpanded, the Content
// (or a view built once from ContentTemplate). The header carries a TapGestureRecognizer that
// toggles IsExpanded, so anything that lists layout children and taps gesture recognizers (the
// console device) shows it and expands it.
using Xamarin.Forms;

namespace Xamarin.CommunityToolkit.UI.Views
{
    [ContentProperty(nameof(Content))]
    public class Expander : StackLayout
    {
        public static readonly BindableProperty HeaderProperty =
            BindableProperty.Create(nameof(Header), typeof(View), typeof(Expander), null,
                propertyChanged: (b, o, n) => ((Expander)b).OnHeaderChanged((View)o, (View)n));

        public static readonly BindableProperty ContentProperty =
            BindableProperty.Create(nameof(Content), typeof(View), typeof(Expander), null,
                propertyChanged: (b, o, n) => ((Expander)b).UpdateContent());

        public static readonly BindableProperty ContentTemplateProperty =
            BindableProperty.Create(nameof(ContentTemplate), typeof(DataTemplate), typeof(Expander), null,
                propertyChanged: (b, o, n) => ((Expander)b).OnContentTemplateChanged());

        public static readonly BindableProperty IsExpandedProperty =
            BindableProperty.Create(nameof(IsExpanded), typeof(bool), typeof(Expander), false, BindingMode.TwoWay,
                propertyChanged: (b, o, n) => ((Expander)b).UpdateContent());

        readonly TapGestureRecognizer headerTap = new TapGestureRecognizer();
        View templatedContent;

        public Expander()
        {
            Spacing = 0;
            headerTap.Tapped += (sender, e) => IsExpanded = !IsExpanded;
        }

        /// <summary>Always shown; tapping it toggles IsExpanded.</summary>
        public View Header
        {
            get => (View)GetValue(HeaderProperty);
            set => SetValue(HeaderProperty, value);
        }

        /// <summary>Shown below the header while IsExpanded; when null, ContentTemplate's view is.</summary>
        public View Content
        {
            get => (View)GetValue(ContentProperty);
            set => SetValue(ContentProperty, value);
        }

        /// <summary>Builds the content on first expansion (when Content is not set); the view is kept
        /// and inherits the expander's BindingContext.</summary>
        public DataTemplate ContentTemplate
        {
            get => (DataTemplate)GetValue(ContentTemplateProperty);
            set => SetValue(ContentTemplateProperty, value);
        }

        public bool IsExpanded
        {
            get => (bool)GetValue(IsExpandedProperty);
            set => SetValue(IsExpandedProperty, value);
        }

        void OnHeaderChanged(View oldHeader, View newHeader)
        {
            if (oldHeader != null)
            {
                oldHeader.GestureRecognizers.Remove(headerTap);
                Children.Remove(oldHeader);
            }
            if (newHeader != null)
            {
                newHeader.GestureRecognizers.Add(headerTap);
                Children.Insert(0, newHeader);
            }
        }

        void OnContentTemplateChanged()
        {
            if (templatedContent != null)
            {
                Children.Remove(templatedContent);
                templatedContent = null;
            }
            UpdateContent();
        }

        View BuildFromTemplate()
        {
            var template = ContentTemplate;
            if (template is DataTemplateSelector selector)
                template = selector.SelectTemplate(BindingContext, this);
            var content = template?.CreateContent();
            return content is ViewCell cell ? cell.View : content as View;
        }

        /// <summary>Puts the children in step with Header, IsExpanded and the content.</summary>
        void UpdateContent()
        {
            View shown = null;
            if (IsExpanded)
            {
                shown = Content;
                if (shown == null && ContentTemplate != null)
                    shown = templatedContent ??= BuildFromTemplate();
            }

            for (var i = Children.Count - 1; i >= 0; i--)
            {
                var child = Children[i];
                if (!ReferenceEquals(child, Header) && !ReferenceEquals(child, shown))
                    Children.RemoveAt(i);
            }
            if (shown != null && !Children.Contains(shown))
                Children.Add(shown);
        }
    }
}
