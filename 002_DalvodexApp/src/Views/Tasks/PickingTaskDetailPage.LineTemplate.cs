/*
 * Builds the item template for the picking task's line list. Each bound line becomes a bordered,
 * tappable card with three parts: a header row with SKU, picked quantity and sequence; a row with
 * the LPN code and its location; and the description. Colours come from GetStaticResource, which
 * checks the page's resources before the application's.
 */
using Dalvodex.App.Models.Tasks;
using Dalvodex.App.ViewModels.Tasks;

using System;
using Dalvodex.App.Models;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Dalvodex.App.Views.Tasks
{
    public partial class PickingTaskDetailPage : ContentPage
    {
        private DataTemplate CreatePickingLineTemplate()
        {
            // The factory runs once for each item the list realises, so every line gets its own
            // controls, gesture and trigger.
            return new DataTemplate(() =>
            {
                var lineFrame = new Frame
                {
                    Padding = new Thickness(8),
                    CornerRadius = 12,
                    Margin = new Thickness(20, 10),
                    BorderColor = (Color)GetStaticResource("PrimaryColor")
                };

                // Binding CommandParameter to "." passes the whole bound line object to
                // showLine_Tapped, not one of its properties.
                var tapGesture = new TapGestureRecognizer();
                tapGesture.Tapped += showLine_Tapped;
                tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
                lineFrame.GestureRecognizers.Add(tapGesture);

                // The star column takes the spare width for the SKU, and the two Auto columns fit
                // their content, keeping quantity and sequence at the right edge.
                var headerGrid = new Grid
                {
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = GridLength.Star },
                        new ColumnDefinition { Width = GridLength.Auto },
                        new ColumnDefinition { Width = GridLength.Auto }
                    }
                };

                var skuLabel = new Label { FontAttributes = FontAttributes.Bold };
                skuLabel.SetBinding(Label.TextProperty, "MaiSku");
                headerGrid.Children.Add(skuLabel);

                // The spans join as selected, separator, total, so TplQtySelected 3 and TplQty 5
                // show "3 / 5".
                var selectedSpan = new Span();
                selectedSpan.SetBinding(Span.TextProperty, "TplQtySelected");
                var totalSpan = new Span();
                totalSpan.SetBinding(Span.TextProperty, "TplQty");
                var qtyLabel = new Label
                {
                    FormattedText = new FormattedString
                    {
                        Spans = { selectedSpan, new Span { Text = " / " }, totalSpan }
                    }
                };
                Grid.SetColumn(qtyLabel, 1);
                headerGrid.Children.Add(qtyLabel);

                var sequenceLabel = new Label { FontAttributes = FontAttributes.Bold };
                // stringFormat wraps the value, so a TplSequence of 4 reads "(4)".
                sequenceLabel.SetBinding(Label.TextProperty, "TplSequence", stringFormat: "({0})");
                Grid.SetColumn(sequenceLabel, 2);
                headerGrid.Children.Add(sequenceLabel);

                // Two star columns split the row evenly between LPN code and location.
                var lpnGrid = new Grid
                {
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = GridLength.Star },
                        new ColumnDefinition { Width = GridLength.Star }
                    }
                };

                var lpnLabel = new Label
                {
                    TextColor = Color.Red,
                    FontAttributes = FontAttributes.Bold
                };
                lpnLabel.SetBinding(Label.TextProperty, "LpnCode");
                // The LPN shows red by default, and this trigger switches it to AccentColor while
                // the bound IsCompleted value matches the trigger's Value.
                var completedTrigger = new DataTrigger(typeof(Label))
                {
                    Binding = new Binding("IsCompleted"),
                    Value = "true"
                };
                completedTrigger.Setters.Add(new Setter
                {
                    Property = Label.TextColorProperty,
                    Value = GetStaticResource("AccentColor")
                });
                lpnLabel.Triggers.Add(completedTrigger);
                lpnGrid.Children.Add(lpnLabel);

                var locationLabel = new Label();
                locationLabel.SetBinding(Label.TextProperty, "LpnLocation");
                Grid.SetColumn(locationLabel, 1);
                lpnGrid.Children.Add(locationLabel);

                var descriptionLabel = new Label();
                descriptionLabel.SetBinding(Label.TextProperty, "MaiDescription");

                lineFrame.Content = new StackLayout
                {
                    Children = { headerGrid, lpnGrid, descriptionLabel }
                };

                return new StackLayout
                {
                    Children = { lineFrame }
                };
            });
        }

        /// <summary>
        /// Looks up a key in the page's own resources first and falls back to the application-wide
        /// dictionary when the page has no such key.
        /// </summary>
        private object GetStaticResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            return Application.Current.Resources[key];
        }
    }
}
