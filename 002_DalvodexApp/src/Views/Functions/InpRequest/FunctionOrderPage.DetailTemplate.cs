/*
 * Builds in code a reusable item template that shows six IOL fields as a vertical stack of labels,
 * each a bold caption followed by a value bound by property name to the item's binding context.
 */
using System;
using Acr.UserDialogs;
using Dalvodex.App.ViewModels.Functions;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Dalvodex.App.Views.Functions.InpRequest
{
    public partial class FunctionOrderPage : ContentPage
    {
        private static DataTemplate CreateIolDetailTemplate()
        {
            // The factory lambda runs for each item the template renders, so every item gets its
            // own layout and labels instead of sharing one instance.
            return new DataTemplate(() =>
            {
                var layout = new StackLayout { Spacing = 1.5 };
                layout.Children.Add(CreateDetailLabel("Estado: ", "IolQaStateId"));
                layout.Children.Add(CreateDetailLabel("Lote: ", "IolLot"));
                layout.Children.Add(CreateDetailLabel("Fecha Creación: ", "IolCreatedDate"));
                layout.Children.Add(CreateDetailLabel("Fecha Vencimiento: ", "IolExpiryDate"));
                layout.Children.Add(CreateDetailLabel("Cantidad: ", "IolQty"));
                layout.Children.Add(CreateDetailLabel("Lpn: ", "IolLpnCode"));
                return layout;
            });
        }

        private static Label CreateDetailLabel(string caption, string path)
        {
            var formattedText = new FormattedString();
            formattedText.Spans.Add(new Span { Text = caption, FontAttributes = FontAttributes.Bold });
            var valueSpan = new Span();
            // A binding with only a path, and no source, resolves against the binding context the
            // label inherits from its item.
            valueSpan.SetBinding(Span.TextProperty, new Binding(path));
            formattedText.Spans.Add(valueSpan);
            return new Label { FormattedText = formattedText };
        }
    }
}
