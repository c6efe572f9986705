/*
 * A Xamarin.Forms page for one picking task that binds to its own view model and moves input focus
 * through its entries in a fixed order. The order is LPN, then location, then SKU, then quantity.
 * Each entry's Completed handler asks the view model to validate and moves focus forward only when
 * that check passes. Completing the quantity entry calls Save. A MessagingCenter message can also
 * move focus straight to the quantity entry.
 */
using Dalvodex.Api.Entity.Common.Models.Entities.Tasks;
using Dalvodex.App.Controls;
using Dalvodex.App.ViewModels.Tasks;
using Dalvodex.App.Views.Popups;
using System;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Dalvodex.App.Views.Tasks
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PickingTaskDetailPage : ContentPage
    {
        public PickingTaskDetailViewModel pickingTaskDetailViewModel
        {
            get { return _pickingTaskDetailViewModel; }
            set
            {
                // Assigning the same instance again raises no property change.
                if (object.Equals(_pickingTaskDetailViewModel, value))
                    return;
                _pickingTaskDetailViewModel = value;

                OnPropertyChanged(nameof(pickingTaskDetailViewModel));
            }
        }

        private PickingTaskDetailViewModel _pickingTaskDetailViewModel;

        public PickingTaskDetailPage()
        {
            InitializeComponent();
            // The same instance serves as binding context and as the target of every handler, so
            // bindings and handlers share one state.
            this.BindingContext = pickingTaskDetailViewModel = new PickingTaskDetailViewModel();
            InitMessaginCenter();
        }

        private void InitMessaginCenter()
        {
            // The subscriber is the same string literal for every page instance, so unsubscribing
            // first replaces any earlier page's handler instead of adding another one.
            MessagingCenter.Unsubscribe<string>("PickingDetailFocus", "PickingDetailFocus");

            MessagingCenter.Subscribe<string>("PickingDetailFocus",
                "PickingDetailFocus",
                Action1 =>
                {
                    // Runs the focus change on the UI thread, whichever thread sent the message.
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        qtyPack.Focus();
                    });
                });

        }

        private void QtyConfirm_Completed(object sender, EventArgs e)
        {
            pickingTaskDetailViewModel.Save();
        }

        private void showLine_Tapped(object sender, EventArgs e)
        {
            // If the tap parameter is not a VobPickingTasklineVo2, the view model receives null.
            var line = (e as TappedEventArgs).Parameter as VobPickingTasklineVo2;
            pickingTaskDetailViewModel.MISelectLine_Click(line);
        }

        private async void Lpn_Completed(object sender, EventArgs e)
        {
            //Lpn
            if (pickingTaskDetailViewModel.LpnValidatedFunction())
                confirmLocation.Focus();
            else
            {
                // The alert is awaited first, so focus returns to the LPN entry only after the
                // alert is dismissed.
                await Acr.UserDialogs.UserDialogs.Instance.AlertAsync("El LPN ingresado no es correcto", "Alerta", "Aceptar");
                LpnConfirm.Focus();
            }
        }

        private async void confirmLocation_Completed(object sender, EventArgs e)
        {
            //Ubicación
            await pickingTaskDetailViewModel.GetLocation();
            // While IsPasswordLocation is true, focus stays on the location entry.
            if (pickingTaskDetailViewModel.IsPasswordLocation)
                confirmLocation.Focus();
            else
                skuConfirm.Focus();
        }

        private async void skuConfirm_Completed(object sender, EventArgs e)
        {
            //sku
            if (!await pickingTaskDetailViewModel.SkuValidated())
                skuConfirm.Focus();
            else
                qtyPack.Focus();
        }
    }
}
