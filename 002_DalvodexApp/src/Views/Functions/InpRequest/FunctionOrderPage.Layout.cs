/*
 * Builds the inbound-order page's visual tree in code and binds its controls to properties and
 * commands on the page's binding context. Header fields and order lines sit in two panels whose
 * visibility follows view-model flags, and two bottom tab buttons switch them by command, taking
 * the accent color while their flag is true. Static helpers build captioned entry and date fields
 * and read shared styles from application resources, so those resources must exist before the page
 * is built.
 */
using Dalvodex.App.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Dalvodex.App.Views.Functions.InpRequest
{
    public partial class FunctionOrderPage : ContentPage
    {
        /// <summary>
        /// The implicit style gives every StackLayout on the page a spacing of 2 unless the layout
        /// sets its own.
        /// </summary>
        private void InitializeComponent()
        {
            var stackStyle = new Style(typeof(StackLayout));
            stackStyle.Setters.Add(new Setter { Property = StackLayout.SpacingProperty, Value = 2d });
            Resources = new ResourceDictionary { stackStyle };

            Title = "Orden de Entrada";

            var keyboardItem = new ToolbarItem
            {
                Order = ToolbarItemOrder.Primary,
                Priority = 0,
                IconImageSource = new FontImageSource { FontFamily = "solid", Glyph = "\uF11C" }
            };
            keyboardItem.SetBinding(MenuItem.CommandProperty, new Binding("ChangeKeyboardVisibleCommand"));
            ToolbarItems.Add(keyboardItem);

            var saveItem = new ToolbarItem { Text = "Guardar" };
            saveItem.SetBinding(MenuItem.CommandProperty, new Binding("SaveCommand"));
            ToolbarItems.Add(saveItem);

            var accentColor = (Color)GetApplicationResource("AccentColor");

            var headerLayout = new StackLayout { Spacing = 10 };

            var orderIdLayout = new StackLayout();
            orderIdLayout.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsPedidoVisible"));
            orderIdLayout.Children.Add(CreateCaption("Pedido No:"));
            var orderIdLabel = new Label { TextColor = Color.Black };
            orderIdLabel.SetBinding(Label.TextProperty, new Binding("InbOrder.IboId"));
            orderIdLayout.Children.Add(orderIdLabel);
            headerLayout.Children.Add(orderIdLayout);

            headerLayout.Children.Add(CreateEntryField("Documento No:", "InbOrder.IboOrder"));
            headerLayout.Children.Add(CreateEntryField("Ref Cliente No:", "InbOrder.IboOrder2"));
            headerLayout.Children.Add(CreateEntryField("Orden Compra No:", "InbOrder.IboPurchaseOrder"));
            headerLayout.Children.Add(CreateEntryField("Factura No:", "InbOrder.IboInvoice"));
            headerLayout.Children.Add(CreateDateField("Fecha Pedido:", "InbOrder.IboOrderDate"));
            headerLayout.Children.Add(CreateDateField("Fecha de Servicio:", "InbOrder.IboServiceDate"));

            var providerLayout = new StackLayout();
            providerLayout.Children.Add(CreateCaption("Proveedor:"));
            var providerSearchLayout = new StackLayout { Orientation = StackOrientation.Horizontal, Spacing = 10 };
            var providerEntry = CreateEntry("Provider");
            providerEntry.IsEnabled = false;
            providerEntry.HorizontalOptions = LayoutOptions.FillAndExpand;
            providerSearchLayout.Children.Add(providerEntry);
            var searchProviderButton = new Button { Text = "Buscar", CornerRadius = 12 };
            searchProviderButton.SetBinding(Button.CommandProperty, new Binding("SearchProviderCommand"));
            providerSearchLayout.Children.Add(searchProviderButton);
            providerLayout.Children.Add(providerSearchLayout);
            headerLayout.Children.Add(providerLayout);

            var warehouseLayout = new StackLayout();
            warehouseLayout.Children.Add(new Label { Text = "Selecciona Almacen" });
            var typeOrderPicker = new Picker
            {
                Title = "Seleccionar",
                ItemDisplayBinding = new Binding("IbtDescription")
            };
            typeOrderPicker.SetBinding(Picker.ItemsSourceProperty, new Binding("TypeOrders"));
            typeOrderPicker.SetBinding(Picker.SelectedItemProperty, new Binding("TypeOrder"));
            warehouseLayout.Children.Add(new Frame
            {
                Style = (Style)GetApplicationResource("FramePicker"),
                Content = typeOrderPicker
            });
            headerLayout.Children.Add(warehouseLayout);

            var statusLayout = new StackLayout();
            statusLayout.Children.Add(CreateCaption("Estado:"));
            statusLayout.Children.Add(new Label { Text = "Pendiente", TextColor = Color.Black });
            headerLayout.Children.Add(statusLayout);

            headerLayout.Children.Add(CreateEntryField("Nota:", "InbOrder.IboNote"));

            var headerScroll = new ScrollView
            {
                VerticalScrollBarVisibility = ScrollBarVisibility.Never,
                Content = headerLayout
            };
            headerScroll.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsEncabezadoVisible"));

            var totalLabel = new Label
            {
                Margin = new Thickness(0, 5, 0, 10),
                FontAttributes = FontAttributes.Bold
            };
            totalLabel.SetBinding(Label.TextProperty, new Binding("TotalOrderLines", stringFormat: "Total: {0}"));

            var linesLayout = new StackLayout { Margin = new Thickness(0, 0, 0, 80) };
            linesLayout.SetBinding(BindableLayout.ItemsSourceProperty, new Binding("InboundOrderlinesList"));
            BindableLayout.SetItemTemplate(linesLayout, new DataTemplate(CreateOrderItemView));

            var detailLayout = new StackLayout();
            detailLayout.Children.Add(totalLabel);
            detailLayout.Children.Add(linesLayout);

            var addLineButton = new Button
            {
                Margin = new Thickness(20),
                Text = "\uF067",
                BackgroundColor = accentColor,
                FontFamily = "solid",
                CornerRadius = 30,
                HeightRequest = 55,
                WidthRequest = 55,
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.End
            };
            addLineButton.SetBinding(Button.CommandProperty, new Binding("AddInpRequestCommnad"));

            var detailGrid = new Grid { VerticalOptions = LayoutOptions.FillAndExpand };
            detailGrid.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsDetailVisible"));
            detailGrid.Children.Add(new ScrollView
            {
                VerticalScrollBarVisibility = ScrollBarVisibility.Never,
                Content = detailLayout
            });
            detailGrid.Children.Add(addLineButton);

            var mainLayout = new StackLayout { Margin = new Thickness(20) };
            mainLayout.Children.Add(headerScroll);
            mainLayout.Children.Add(detailGrid);

            var headerTabButton = new Button { Text = "Encabezado" };
            headerTabButton.SetBinding(Button.CommandProperty, new Binding("IsEncabezadoCommand"));
            headerTabButton.Triggers.Add(CreateSelectedTrigger("IsEncabezadoVisible", accentColor));

            var detailTabButton = new Button { Text = "Detalle" };
            Grid.SetColumn(detailTabButton, 1);
            detailTabButton.SetBinding(Button.CommandProperty, new Binding("IsDetailCommand"));
            detailTabButton.Triggers.Add(CreateSelectedTrigger("IsDetailVisible", accentColor));

            var tabsGrid = new Grid
            {
                ColumnSpacing = 0,
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Star }
                }
            };
            Grid.SetRow(tabsGrid, 1);
            tabsGrid.Children.Add(headerTabButton);
            tabsGrid.Children.Add(detailTabButton);

            var rootGrid = new Grid
            {
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Star },
                    new RowDefinition { Height = GridLength.Auto }
                }
            };
            rootGrid.Children.Add(mainLayout);
            rootGrid.Children.Add(tabsGrid);

            Content = rootGrid;
        }

        private static object GetApplicationResource(string key)
        {
            // A missing key throws rather than yielding null, so the styles and colors named here
            // must be defined app-wide.
            return Application.Current.Resources[key];
        }

        private static StackLayout CreateCaption(string text)
        {
            var caption = new StackLayout { Orientation = StackOrientation.Horizontal };
            caption.Children.Add(new Label { Text = "\uF007", FontFamily = "solid", FontSize = 20 });
            caption.Children.Add(new Label { Text = text, VerticalTextAlignment = TextAlignment.Center });
            return caption;
        }

        private static StandardEntry CreateEntry(string path)
        {
            var entry = new StandardEntry { Style = (Style)GetApplicationResource("CustomEntry") };
            // The path resolves against the inherited binding context, so dotted paths such as
            // "InbOrder.IboNote" reach into the view-model's order object.
            entry.SetBinding(Entry.TextProperty, new Binding(path));
            return entry;
        }

        private static StackLayout CreateEntryField(string caption, string path)
        {
            var field = new StackLayout();
            field.Children.Add(CreateCaption(caption));
            field.Children.Add(CreateEntry(path));
            return field;
        }

        private static StackLayout CreateDateField(string caption, string path)
        {
            var datePicker = new DatePicker();
            datePicker.SetBinding(DatePicker.DateProperty, new Binding(path));

            var field = new StackLayout();
            field.Children.Add(CreateCaption(caption));
            field.Children.Add(new Frame
            {
                Padding = new Thickness(5, 0),
                Margin = new Thickness(0),
                CornerRadius = 12,
                BorderColor = Color.Gray,
                HasShadow = false,
                Content = datePicker
            });
            return field;
        }

        private static DataTrigger CreateSelectedTrigger(string path, Color accentColor)
        {
            // While the bound flag matches, the button takes the accent background; when it stops
            // matching, the setter is undone and the default background returns.
            var trigger = new DataTrigger(typeof(Button))
            {
                Binding = new Binding(path),
                Value = "True"
            };
            trigger.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = accentColor });
            return trigger;
        }
    }
}
