/*
 * Builds in code one card for an order item: a white, rounded Frame holding a toolkit Expander.
 * The Expander's header shows the bound SKU and description beside an expand glyph and a red
 * delete glyph. Its expanded content comes from CreateIolDetailTemplate. Every binding here has no
 * explicit source except the trigger's, so they resolve against whatever binding context the
 * returned view receives.
 */
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Dalvodex.App.Views.Functions.InpRequest;
public partial class FunctionOrderPage : ContentPage
{
	private View CreateOrderItemView()
	{
		var frame = new Frame
		{
			Padding = new Thickness(10),
			CornerRadius = 12f,
			BackgroundColor = Color.White,
			Margin = new Thickness(0, 10),
			BorderColor = Color.Gray
		};

		var expander = new Expander { StyleId = "expander" };

		// Column 0 (star) takes the info stack, which sits there by default without
		// Grid.SetColumn; column 1 (auto) sizes to the action icons.
		var header = new Grid
		{
			ColumnDefinitions =
			{
				new ColumnDefinition { Width = GridLength.Star },
				new ColumnDefinition { Width = GridLength.Auto }
			}
		};

		var infoLayout = new StackLayout { Spacing = 1.5 };

		// A bold literal span followed by a span bound to MaiSku, so only the value part follows
		// the data.
		var skuValue = new Span();
		skuValue.SetBinding(Span.TextProperty, new Binding("MaiSku"));
		var skuText = new FormattedString();
		skuText.Spans.Add(new Span { Text = "Sku: ", FontAttributes = FontAttributes.Bold });
		skuText.Spans.Add(skuValue);
		infoLayout.Children.Add(new Label { FormattedText = skuText });

		var descriptionValue = new Span();
		descriptionValue.SetBinding(Span.TextProperty, new Binding("MaiDescription"));
		var descriptionText = new FormattedString();
		descriptionText.Spans.Add(new Span { Text = "Descripcion: ", FontAttributes = FontAttributes.Bold });
		descriptionText.Spans.Add(descriptionValue);
		infoLayout.Children.Add(new Label { FormattedText = descriptionText });

		header.Children.Add(infoLayout);

		var actionsLayout = new StackLayout { Orientation = StackOrientation.Horizontal };
		Grid.SetColumn(actionsLayout, 1);

		var expandIcon = new Label
		{
			Text = "\uF0AB",
			FontFamily = "solid",
			FontSize = 35,
			VerticalOptions = LayoutOptions.CenterAndExpand,
			HorizontalOptions = LayoutOptions.CenterAndExpand
		};
		// Finds the enclosing Expander up the visual tree and swaps the glyph while IsExpanded
		// matches True; DataTrigger puts the original Text back when it stops matching.
		var expandedTrigger = new DataTrigger(typeof(Label))
		{
			Binding = new Binding("IsExpanded", source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(Expander))),
			Value = "True"
		};
		expandedTrigger.Setters.Add(new Setter { Property = Label.TextProperty, Value = "\uF0AA" });
		expandIcon.Triggers.Add(expandedTrigger);
		actionsLayout.Children.Add(expandIcon);

		var deleteIcon = new Label
		{
			Margin = new Thickness(0),
			Text = "\uF1F8",
			TextColor = Color.Red,
			FontFamily = "solid",
			FontSize = 35,
			VerticalOptions = LayoutOptions.CenterAndExpand,
			HorizontalOptions = LayoutOptions.CenterAndExpand
		};
		var deleteTap = new TapGestureRecognizer();
		deleteTap.Tapped += Delete_Tapped;
		// Binding to "." hands the whole bound item to Delete_Tapped as the tap's parameter.
		deleteTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
		deleteIcon.GestureRecognizers.Add(deleteTap);
		actionsLayout.Children.Add(deleteIcon);

		header.Children.Add(actionsLayout);

		expander.Header = header;
		// The content is a template, so the detail view is created from CreateIolDetailTemplate
		// rather than built here.
		expander.ContentTemplate = CreateIolDetailTemplate();

		frame.Content = expander;
		return frame;
	}
}
