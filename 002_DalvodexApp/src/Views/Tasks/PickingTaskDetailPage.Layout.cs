/*
 * Builds the picking page in code: a refreshable grid with a progress header, three panels shown
 * by view-model flags, and buttons that switch between them.
 */
using Dalvodex.App.Controls;
using Dalvodex.App.Services;
using Dalvodex.App.ViewModels.Tasks;
using Dalvodex.App.Views.Templates;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Dalvodex.App.Views.Tasks
{
    public partial class PickingTaskDetailPage : ContentPage
    {
        /// <summary>
        /// These stay null until InitializeComponent runs, which creates and wires them.
        /// </summary>
        private StandardEntry LpnConfirm, confirmLocation, skuConfirm, qtyPack;

        private void InitializeComponent()
        {
            var menuItem = new ToolbarItem
            {
                Text = "Menu",
                Order = ToolbarItemOrder.Primary,
                Priority = 0
            };
            menuItem.SetBinding(MenuItem.CommandProperty, new Binding("MenuCommand"));
            ToolbarItems.Add(menuItem);

            var keyboardItem = new ToolbarItem
            {
                IconImageSource = new FontImageSource
                {
                    FontFamily = "solid",
                    Glyph = "\uf11c"
                },
                Order = ToolbarItemOrder.Primary,
                Priority = 0
            };
            keyboardItem.SetBinding(MenuItem.CommandProperty, new Binding("ChangeKeyboardVisibleCommand"));
            ToolbarItems.Add(keyboardItem);

            var refresh = new RefreshView();
            refresh.SetBinding(RefreshView.CommandProperty, new Binding("RefreshCommand"));
            refresh.SetBinding(RefreshView.IsRefreshingProperty, new Binding("IsRefreshing"));

            var prgTask = new Grid();
            prgTask.RowDefinitions = new RowDefinitionCollection
            {
              new RowDefinition{ Height = GridLength.Auto },
              new RowDefinition{ Height = GridLength.Star},
          new RowDefinition{ Height = GridLength.Auto },
            };


            var stackTaskPercent = new StackLayout { Margin = new Thickness(20) };

            var progressBar = new ProgressBar
            {
                ProgressColor = (Color)Application.Current.Resources["PrimaryColor"]
            };

            progressBar.SetBinding(ProgressBar.ProgressProperty, new Binding("ProgressBar"));
            stackTaskPercent.Children.Add(progressBar);

            var grd = new Grid();
            grd.ColumnDefinitions = new ColumnDefinitionCollection { new ColumnDefinition { Width = GridLength.Star }, new ColumnDefinition { Width = GridLength.Star } };

            var label1 = new Label
            {
                HorizontalOptions = LayoutOptions.Center,
                FontAttributes = FontAttributes.Bold
            };
            label1.SetBinding(Label.TextProperty, "LblTaskPercent.Text");
            grd.Children.Add(label1);

            var label2 = new Label
            {
                HorizontalOptions = LayoutOptions.Center,
                FontAttributes = FontAttributes.Bold
            };
            Grid.SetColumn(label2, 1);
            label2.SetBinding(Label.TextProperty, "LblTaskQtyEa.Text");
            grd.Children.Add(label2);

            stackTaskPercent.Children.Add(grd);

            prgTask.Children.Add(stackTaskPercent);

            var scrollDetailPicking = new ScrollView();
            scrollDetailPicking.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsCurrentLineVisible"));
            Grid.SetRow(scrollDetailPicking, 1);

            var stackMain = new StackLayout();
            stackMain.Margin = new Thickness(25);
            stackMain.Spacing = 10;

            var lblPickingLpn = new Label();
            lblPickingLpn.VerticalTextAlignment = TextAlignment.Center;

            var spanLpn = new Span { Text = "Lpn: ", FontAttributes = FontAttributes.Bold };
            var spanLpnValue = new Span();
            spanLpnValue.SetBinding(Span.TextProperty, "LblLpnValue.Text");
            lblPickingLpn.FormattedText = new FormattedString { Spans = { spanLpn, spanLpnValue } };
            stackMain.Children.Add(lblPickingLpn);

            var grdLpnConfirm = new Grid();
            grdLpnConfirm.ColumnDefinitions = new ColumnDefinitionCollection { new ColumnDefinition { Width = GridLength.Auto }, new ColumnDefinition { Width = GridLength.Star } };
            grdLpnConfirm.SetBinding(VisualElement.IsVisibleProperty, new Binding("boolConfirmLpn"));

            var btnConfirmLpn = new Label { Text = "Confirmar", VerticalTextAlignment = TextAlignment.Center, FontAttributes = FontAttributes.Bold };
            grdLpnConfirm.Children.Add(btnConfirmLpn);

            LpnConfirm = new StandardEntry();
            Grid.SetColumn(LpnConfirm, 1);
            this.LpnConfirm.BackgroundColor = Color.LightGoldenrodYellow;
            this.LpnConfirm.Completed += this.Lpn_Completed;
            LpnConfirm.SetBinding(Entry.TextProperty, "txtLpnConfirm.Text");
            this.LpnConfirm.Style = (Xamarin.Forms.Style)Application.Current.Resources["CustomEntry"];
            this.LpnConfirm.Effects.Add(new Xamarin.KeyboardHelper.KeyboardEnableEffect());
            grdLpnConfirm.Children.Add(LpnConfirm);
            stackMain.Children.Add(grdLpnConfirm);

            var lblLocationPicking = new Label();
            lblLocationPicking.VerticalTextAlignment = TextAlignment.Center;

            var spanLocation = new Span { Text = "Localizacion: ", FontAttributes = FontAttributes.Bold };
            var spanLocationValue = new Span();
            spanLocationValue.SetBinding(Span.TextProperty, "LblLocationValue.Text");
            lblLocationPicking.FormattedText = new FormattedString { Spans = { spanLocation, spanLocationValue } };
            stackMain.Children.Add(lblLocationPicking);

            var grdConfirmLocation = new Grid();
            grdConfirmLocation.ColumnDefinitions = new ColumnDefinitionCollection { new ColumnDefinition { Width = GridLength.Auto }, new ColumnDefinition { Width = GridLength.Star } };
            grdConfirmLocation.SetBinding(VisualElement.IsVisibleProperty, new Binding("boolConfirmLocation"));

            var btnConfirmLocation = new Label { Text = "Confirmar", VerticalTextAlignment = TextAlignment.Center, FontAttributes = FontAttributes.Bold };
            grdConfirmLocation.Children.Add(btnConfirmLocation);

            confirmLocation = new StandardEntry();
            Grid.SetColumn(confirmLocation, 1);
            this.confirmLocation.Completed += this.confirmLocation_Completed;
            this.confirmLocation.BackgroundColor = Color.LightGoldenrodYellow;
            confirmLocation.SetBinding(Entry.TextProperty, "LocationPicking");
            confirmLocation.SetBinding(Entry.IsPasswordProperty, new Binding("IsPasswordLocation"));
            this.confirmLocation.Style = (Xamarin.Forms.Style)Application.Current.Resources["CustomEntry"];
            this.confirmLocation.Effects.Add(new Xamarin.KeyboardHelper.KeyboardEnableEffect());
            grdConfirmLocation.Children.Add(confirmLocation);
            stackMain.Children.Add(grdConfirmLocation);

            var lblSkuPicking = new Label();
            lblSkuPicking.VerticalTextAlignment = TextAlignment.Center;

            var spanSku = new Span { Text = "Sku: ", FontAttributes = FontAttributes.Bold };
            var spanSkuValue = new Span();
            spanSkuValue.SetBinding(Span.TextProperty, "LblSkuValue.Text");
            lblSkuPicking.FormattedText = new FormattedString { Spans = { spanSku, spanSkuValue } };
            stackMain.Children.Add(lblSkuPicking);

            var grdConfirmSku = new Grid();
            grdConfirmSku.ColumnDefinitions = new ColumnDefinitionCollection { new ColumnDefinition { Width = GridLength.Auto }, new ColumnDefinition { Width = GridLength.Star } };
            grdConfirmSku.SetBinding(VisualElement.IsVisibleProperty, new Binding("boolConfirmSku"));

            var btnConfirmSku = new Label { Text = "Confirmar", VerticalTextAlignment = TextAlignment.Center, FontAttributes = FontAttributes.Bold };
            grdConfirmSku.Children.Add(btnConfirmSku);

            skuConfirm = new StandardEntry();
            this.skuConfirm.Completed += skuConfirm_Completed;
            Grid.SetColumn(skuConfirm, 1);
            this.skuConfirm.BackgroundColor = Color.LightGoldenrodYellow;
            skuConfirm.Keyboard = Keyboard.Numeric;
            skuConfirm.SetBinding(Entry.TextProperty, new Binding("txtSkuConfirm.Text"));
            this.skuConfirm.Style = (Xamarin.Forms.Style)Application.Current.Resources["CustomEntry"];
            this.skuConfirm.Effects.Add(new Xamarin.KeyboardHelper.KeyboardEnableEffect());
            grdConfirmSku.Children.Add(skuConfirm);
            stackMain.Children.Add(grdConfirmSku);

            var lblDescriptionPicking = new Label();
            lblDescriptionPicking.VerticalTextAlignment = TextAlignment.Center;

            var spanDesc = new Span { Text = "Descripcion: ", FontAttributes = FontAttributes.Bold };
            var spanDescValue = new Span();
            spanDescValue.SetBinding(Span.TextProperty, "LblDescriptionValue.Text");
            lblDescriptionPicking.FormattedText = new FormattedString { Spans = { spanDesc, spanDescValue } };
            stackMain.Children.Add(lblDescriptionPicking);

            var lblQtyPending = new Label();
            lblQtyPending.VerticalTextAlignment = TextAlignment.Center;
            var spanQty = new Span { Text = "Pendiente: ", FontAttributes = FontAttributes.Bold };
            var spanQtyValue = new Span { TextColor = Color.Red };
            spanQtyValue.SetBinding(Span.TextProperty, "LblQtyPendigValue.Text");
            lblQtyPending.FormattedText = new FormattedString { Spans = { spanQty, spanQtyValue } };

            DataTrigger inVisibleTrigger = new DataTrigger(typeof(Label))
            {
                Binding = new Binding("LblQtyPendigValue.Text"),
                Value = ""
            };
            inVisibleTrigger.Setters.Add(new Setter { Property = Label.IsVisibleProperty, Value = false });
            lblQtyPending.Triggers.Add(inVisibleTrigger);

            stackMain.Children.Add(lblQtyPending);

            var grdQty = new Grid();
            grdQty.ColumnDefinitions = new ColumnDefinitionCollection { new ColumnDefinition { Width = GridLength.Auto }, new ColumnDefinition { Width = GridLength.Star }, new ColumnDefinition { Width = GridLength.Star } };
            DataTrigger visibleTriggerGrid = new DataTrigger(typeof(Grid))
            {
                Binding = new Binding("LblQtyPendigValue.Text"),
                Value = ""
            };
            visibleTriggerGrid.Setters.Add(new Setter { Property = Grid.IsVisibleProperty, Value = false });
            grdQty.Triggers.Add(visibleTriggerGrid);

            var lblQty = new Label { Text = "Cantidad", VerticalTextAlignment = TextAlignment.Center, FontAttributes = FontAttributes.Bold };
            DataTrigger visibleTriggerLabel = new DataTrigger(typeof(Label))
            {
                Binding = new Binding("LnkCantidad.IsVisible"),
                Value = "True"
            };
            visibleTriggerLabel.Setters.Add(new Setter { Property = Label.IsVisibleProperty, Value = false });
            lblQty.Triggers.Add(visibleTriggerLabel);
            grdQty.Children.Add(lblQty);

            var lblCantidad = new Label
            {
                Text = "Cantidad",
                VerticalTextAlignment = TextAlignment.Center,
                TextColor = (Color)Application.Current.Resources["PrimaryColor"],
                TextDecorations = TextDecorations.Underline,
                FontAttributes = FontAttributes.Bold
            };
            lblCantidad.SetBinding(VisualElement.IsVisibleProperty, new Binding("LnkCantidad.IsVisible"));

            var tapSerials = new TapGestureRecognizer();
            tapSerials.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("SerialsCommand"));
            lblCantidad.GestureRecognizers.Add(tapSerials);
            grdQty.Children.Add(lblCantidad);

            qtyPack = new StandardEntry();
            Grid.SetColumn(qtyPack, 1);
            this.qtyPack.Style = (Xamarin.Forms.Style)Application.Current.Resources["CustomEntry"];
            this.qtyPack.SetBinding(Entry.TextProperty, "TxtQtyPack.Text");
            this.qtyPack.BackgroundColor = Color.LightGoldenrodYellow;
            this.qtyPack.Completed += QtyConfirm_Completed;
            this.qtyPack.Keyboard = Keyboard.Numeric;
            this.qtyPack.Effects.Add(new Xamarin.KeyboardHelper.KeyboardEnableEffect());
            DataTrigger trigger = new DataTrigger(typeof(StandardEntry))
            {
                Binding = new Binding("LnkCantidad.IsVisible"),
                Value = "True"
            };
            trigger.Setters.Add(new Setter { Property = Entry.IsEnabledProperty, Value = false });
            qtyPack.Triggers.Add(trigger);
            grdQty.Children.Add(qtyPack);
            stackMain.Children.Add(grdQty);

            var frmPicking = new Frame();
            Grid.SetColumn(frmPicking, 2);
            frmPicking.Padding = 0;
            frmPicking.BorderColor = Color.Gray;
            frmPicking.CornerRadius = 12;

            var pckPicking = new Picker();
            pckPicking.SetBinding(Picker.ItemsSourceProperty, new Binding("ItemsPick"));
            pckPicking.SetBinding(Picker.SelectedItemProperty, new Binding("SelectedPick"));
            pckPicking.ItemDisplayBinding = new Binding("UomDescription");
            pckPicking.Title = "Tipo";
            pckPicking.SelectedIndex = 0;
            frmPicking.Content = pckPicking;
            grdQty.Children.Add(frmPicking);

            var lblLot = new Label();
            lblLot.VerticalTextAlignment = TextAlignment.Center;
            lblLot.SetBinding(Label.IsVisibleProperty, new Binding("PnlLot.IsVisible"));
            var spanLot = new Span { Text = "Lote: ", FontAttributes = FontAttributes.Bold };
            var spanLotValue = new Span();
            spanLotValue.SetBinding(Span.TextProperty, "LblLotValue.Text");
            lblLot.FormattedText = new FormattedString { Spans = { spanLot, spanLotValue } };

            DataTrigger trigg = new DataTrigger(typeof(Label))
            {
                Binding = new Binding("PnlSerial.IsVisible"),
                Value = "false"
            };
            trigg.Setters.Add(new Setter { Property = Grid.VerticalOptionsProperty, Value = LayoutOptions.StartAndExpand });
            lblLot.Triggers.Add(trigg);

            stackMain.Children.Add(lblLot);

            var lblSerialPicking = new Label();
            lblSerialPicking.VerticalTextAlignment = TextAlignment.Center;
            lblSerialPicking.VerticalOptions = LayoutOptions.StartAndExpand;
            lblSerialPicking.SetBinding(Label.IsVisibleProperty, new Binding("PnlSerial.IsVisible"));
            var spanSerialP = new Span { Text = "Serial: ", FontAttributes = FontAttributes.Bold };
            var spanSerialPValue = new Span();
            spanSerialPValue.SetBinding(Span.TextProperty, "LblSerialValue.Text");
            lblSerialPicking.FormattedText = new FormattedString { Spans = { spanSerialP, spanSerialPValue } };
            stackMain.Children.Add(lblSerialPicking);

            Grid grd2 = new Grid();
            grd2.ColumnDefinitions = new ColumnDefinitionCollection { new ColumnDefinition { Width = GridLength.Star }, new ColumnDefinition { Width = GridLength.Star }, new ColumnDefinition { Width = GridLength.Star } };

            var previousLine = new Button
            {
                Text = "\uf104",
                FontFamily = "solid",
                FontAttributes = FontAttributes.Bold,
                FontSize = 25,
                CornerRadius = 12
            };
            previousLine.SetBinding(VisualElement.IsEnabledProperty, new Binding("BtnPrevious.IsEnabled"));
            previousLine.SetBinding(Button.CommandProperty, new Binding("PreviousLineCommand"));
            grd2.Children.Add(previousLine);

            var lblCurrentLine = new Label { VerticalTextAlignment = TextAlignment.Center };
            Grid.SetColumn(lblCurrentLine, 1);
            lblCurrentLine.SetBinding(Label.TextProperty, new Binding("LblCurrentLineNav.Text"));
            lblCurrentLine.HorizontalTextAlignment = TextAlignment.Center;
            lblCurrentLine.TextColor = (Color)Application.Current.Resources["PrimaryColor"];
            grd2.Children.Add(lblCurrentLine);

            var nextLine = new Button
            {
                Text = "\uf105",
                FontFamily = "solid",
                FontAttributes = FontAttributes.Bold,
                FontSize = 25,
                CornerRadius = 12
            };
            Grid.SetColumn(nextLine, 2);
            nextLine.SetBinding(VisualElement.IsEnabledProperty, new Binding("BtnNext.IsEnabled"));
            nextLine.SetBinding(Button.CommandProperty, new Binding("NextLineCommand"));
            grd2.Children.Add(nextLine);

            stackMain.Children.Add(grd2);
            scrollDetailPicking.Content = stackMain;
            prgTask.Children.Add(scrollDetailPicking);

            var scrollPickingDetail = new ScrollView();
            scrollPickingDetail.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsDetailVisible"));
            Grid.SetRow(scrollPickingDetail, 1);

            var stackPickingDetail = new StackLayout();
            stackPickingDetail.Margin = new Thickness(25);

            var lblCreatedDate = new Label();
            var spanCreatedDate = new Span { Text = "Fecha : ", FontAttributes = FontAttributes.Bold };
            var spanCreatedDateValue = new Span();
            spanCreatedDateValue.SetBinding(Span.TextProperty, new Binding("LblCreatedDateValue.Text") { StringFormat = "{0:MMMM dd, yyyy}" });
            lblCreatedDate.FormattedText = new FormattedString { Spans = { spanCreatedDate, spanCreatedDateValue } };
            stackPickingDetail.Children.Add(lblCreatedDate);

            var lblExpDate = new Label();
            var spanExpDate = new Span { Text = "Fabricación Caducidad: ", FontAttributes = FontAttributes.Bold };
            var spanExpDateValue = new Span();
            spanExpDateValue.SetBinding(Span.TextProperty, new Binding("LblExpiryDateValue.Text") { StringFormat = "{0:MMMM dd, yyyy}" });

            lblExpDate.FormattedText = new FormattedString { Spans = { spanExpDate, spanExpDateValue } };
            stackPickingDetail.Children.Add(lblExpDate);

            var lblQtyOrder = new Label();
            var spanQtyOrder = new Span { Text = "Cant. Orden : ", FontAttributes = FontAttributes.Bold };
            var spanQtyOrderValue = new Span();
            spanQtyOrderValue.SetBinding(Span.TextProperty, "LblQtyOrderValue.Text");
            lblQtyOrder.FormattedText = new FormattedString { Spans = { spanQtyOrder, spanQtyOrderValue } };
            stackPickingDetail.Children.Add(lblQtyOrder);

            var lblPickQty = new Label();
            var spanPickQty = new Span { Text = "Cant. Recogida: ", FontAttributes = FontAttributes.Bold };
            var spanPickQtyValue = new Span();
            spanPickQtyValue.SetBinding(Span.TextProperty, "LblQtyPickedValue.Text");
            lblPickQty.FormattedText = new FormattedString { Spans = { spanPickQty, spanPickQtyValue } };
            stackPickingDetail.Children.Add(lblPickQty);

            var lblRemainingQty = new Label();
            var spanRemainingQty = new Span { Text = "Cant. Restante: ", FontAttributes = FontAttributes.Bold };
            var spanRemainingQtyValue = new Span();
            spanRemainingQtyValue.SetBinding(Span.TextProperty, "LblQtyRemainingValue.Text");
            lblRemainingQty.FormattedText = new FormattedString { Spans = { spanRemainingQty, spanRemainingQtyValue } };
            stackPickingDetail.Children.Add(lblRemainingQty);

            scrollPickingDetail.Content = stackPickingDetail;
            prgTask.Children.Add(scrollPickingDetail);

            var stackListPicking = new StackLayout();
            stackListPicking.Margin = new Thickness(0, 20);
            stackListPicking.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsListPickingVisible"));
            Grid.SetRow(stackListPicking, 1);

            var listPicking = new CollectionView();
            listPicking.SetBinding(ItemsView.ItemsSourceProperty, new Binding("PickingLine"));
            listPicking.ItemTemplate = CreatePickingLineTemplate();
            stackListPicking.Children.Add(listPicking);
            prgTask.Children.Add(stackListPicking);

            var grd3 = new Grid();
            grd3.ColumnDefinitions = new ColumnDefinitionCollection { new ColumnDefinition { Width = GridLength.Star }, new ColumnDefinition { Width = GridLength.Star }, new ColumnDefinition { Width = GridLength.Star } };
            grd3.ColumnSpacing = 0;
            Grid.SetRow(grd3, 2);

            var currentLine = new Button { Text = "Linea actual", FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Button)), CornerRadius = 0 };
            currentLine.SetBinding(Button.CommandProperty, new Binding("CurrentLineCommand"));
            DataTrigger txtCurrentLine = new DataTrigger(typeof(Button))
            {
                Binding = new Binding("IsCurrentLineVisible"),
                Value = "true"
            };

            txtCurrentLine.Setters.Add(new Setter { Property = Button.BackgroundColorProperty, Value = Application.Current.Resources["AccentColor"] });
            currentLine.Triggers.Add(txtCurrentLine);

            grd3.Children.Add(currentLine);

            var detailLine = new Button { Text = "Detalle", FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Button)), CornerRadius = 0 };
            detailLine.SetBinding(Button.CommandProperty, new Binding("DetailCommand"));
            Grid.SetColumn(detailLine, 1);

            DataTrigger txtDetailLine = new DataTrigger(typeof(Button))
            {
                Binding = new Binding("IsDetailVisible"),
                Value = "true"
            };

            txtDetailLine.Setters.Add(new Setter { Property = Button.BackgroundColorProperty, Value = Application.Current.Resources["AccentColor"] });
            detailLine.Triggers.Add(txtDetailLine);
            grd3.Children.Add(detailLine);

            var listPickingTask = new Button { Text = "Lista de picking", FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Button)), CornerRadius = 0 };
            listPickingTask.SetBinding(Button.CommandProperty, new Binding("ListPickingCommand"));
            Grid.SetColumn(listPickingTask, 2);
            DataTrigger txtListPicking = new DataTrigger(typeof(Button))
            {
                Binding = new Binding("IsListPickingVisible"),
                Value = "true"
            };

            txtListPicking.Setters.Add(new Setter { Property = Button.BackgroundColorProperty, Value = Application.Current.Resources["AccentColor"] });
            listPickingTask.Triggers.Add(txtListPicking);

            grd3.Children.Add(listPickingTask);
            prgTask.Children.Add(grd3);

            refresh.Content = prgTask;

            this.Content = refresh;

            this.Title = "Picking";

        }
    }


}
