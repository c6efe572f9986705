/*
 * Drives keyboard focus through an inventory-entry form. The page binds a new
 * AddInventoryViewModel and focuses the LPN field after a short delay. From there, each Completed
 * or SelectedIndexChanged handler moves focus to the next visible field in a fixed order:
 * quantity, pack quantity and type, quality state, lot, manufacture date, expiry date. When no
 * later field is visible, the handler calls the view model's OnAceptarCommand directly.
 * MessagingCenter subscriptions let other code start the same focus moves, while the code field
 * only sends a message outward.
 */
using Dalvodex.App.ViewModels.Tasks.Inventory;
using Xamarin.Forms;

namespace Dalvodex.App.Views.Tasks.Inventory
{
    public partial class AddInventoryPage : ContentPage
    {
        private AddInventoryViewModel _addInventoryViewModel;

        /// <summary>
        /// Raises OnPropertyChanged only when object.Equals reports a different value, so assigning
        /// the same instance again sends no notification.
        /// </summary>
        public AddInventoryViewModel addInventoryViewModel
        {
            get { return _addInventoryViewModel; }
            set
            {
                if (object.Equals(_addInventoryViewModel, value))
                {
                    return;
                }

                _addInventoryViewModel = value;
                OnPropertyChanged(nameof(addInventoryViewModel));
            }
        }

        public AddInventoryPage()
        {
            InitializeComponent();

            // One statement feeds both BindingContext and the property, so bindings and the
            // handlers below share a single view model instance.
            BindingContext = addInventoryViewModel = new AddInventoryViewModel();
            InitMessaginCenter();
            SetFocusLpn();
        }

        /// <summary>
        /// Each Subscribe is preceded by an Unsubscribe using the same string literal as
        /// subscriber. Building the page again therefore replaces the previous handler instead of
        /// adding a second one.
        /// </summary>
        private void InitMessaginCenter()
        {
            //Codigo para el ingreso de inventario
            MessagingCenter.Unsubscribe<string, string>("SetFocusInbTsk", "SetFocusInbTsk");
            MessagingCenter.Subscribe<string, string>("SetFocusInbTsk", "SetFocusInbTsk", (sender, arg) =>
            {
                // The focus change is queued onto the UI thread, because a message can be sent
                // from any thread.
                Device.BeginInvokeOnMainThread(() =>
                {
                    //Enfocar en cantidad de recibo
                    if (txtInboundQty.IsReadOnly == false)
                        txtInboundQty.Focus();

                    return;
                });
            });

            //Codigo para el ingreso de inventario
            MessagingCenter.Unsubscribe<string>("ITqtyFocus", "ITqtyFocus");
            // Unlike SetFocusInbTsk, this message focuses the quantity field even when it is
            // read-only.
            MessagingCenter.Subscribe<string>("ITqtyFocus", "ITqtyFocus", (sender) =>
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    txtInboundQty.Focus();
                });
            });

            //Codigo para el ingreso de seriales
            MessagingCenter.Unsubscribe<string>("ListSerialsTaskFocus", "ListSerialsTaskFocus");
            // Repeats the cascade of txtInboundQty_Completed. Focus goes to the first visible
            // panel, and the form is accepted when none is shown.
            MessagingCenter.Subscribe<string>("ListSerialsTaskFocus", "ListSerialsTaskFocus", (sender) =>
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    if (panelAltQty.IsVisible)
                    {
                        qtyPack.Focus();
                    }
                    else if (pnlEstado.IsVisible)
                    {
                        CmbQualityStates.Focus();
                    }
                    else if (pnlLote.IsVisible)
                    {
                        TxtLote.Focus();
                    }
                    else if (pnlFecha.IsVisible)
                    {
                        if (TxtFechaFabricacion.IsVisible)
                        {
                            TxtFechaFabricacion.Focus();
                        }
                        else
                        {
                            TxtFechaVencimiento.Focus();
                        }
                    }
                    else
                    {
                        addInventoryViewModel.OnAceptarCommand();
                    }
                });
            });
        }

        private void EnterCode_Completed(object sender, System.EventArgs e)
        {
            // The page does not handle the entered code itself. It only broadcasts the Enter key
            // with a string sender, for whichever subscriber listens to this message.
            MessagingCenter.Send<string>("TaskEnterKeyAddInventory", "TaskEnterKeyAddInventory");
        }

        /// <summary>
        /// Because the method is async void, the constructor resumes at the first await. The 500 ms
        /// wait and the LPN focus then happen after construction has finished.
        /// </summary>
        private async void SetFocusLpn()
        {
            await System.Threading.Tasks.Task.Delay(500);
            LPNCode.Focus();
        }

        private void LPNCode_Completed(object sender, System.EventArgs e)
        {
            // Enter on the LPN always moves to the code field, whatever panels are visible.
            codeInbound.Focus();
        }

        private void deleteLpn_Clicked(object sender, System.EventArgs e)
        {
            LPNCode.Focus();
        }

        /// <summary>
        /// Continues the cascade from the lot onward. Focus goes to the date panel when it is
        /// visible, otherwise the form is accepted.
        /// </summary>
        private void TxtLote_Completed(object sender, System.EventArgs e)
        {
            if (pnlFecha.IsVisible)
            {
                if (TxtFechaFabricacion.IsVisible)
                {
                    TxtFechaFabricacion.Focus();
                }
                else
                {
                    TxtFechaVencimiento.Focus();
                }
            }
            else
            {
                addInventoryViewModel.OnAceptarCommand();
            }
        }

        /// <summary>
        /// The manufacture date goes to the expiry date only if that field is shown; otherwise the
        /// form is accepted here.
        /// </summary>
        private void TxtFechaFabricacion_Completed(object sender, System.EventArgs e)
        {
            if (TxtFechaVencimiento.IsVisible)
            {
                TxtFechaVencimiento.Focus();
            }
            else
            {
                addInventoryViewModel.OnAceptarCommand();
            }
        }

        /// <summary>
        /// Example: with only pnlLote and pnlFecha visible and TxtFechaFabricacion hidden, Enter
        /// here focuses TxtLote. Enter there focuses TxtFechaVencimiento, and Enter on that field
        /// calls OnAceptarCommand.
        /// </summary>
        private void txtInboundQty_Completed(object sender, System.EventArgs e)
        {
            if (panelAltQty.IsVisible)
            {
                qtyPack.Focus();
            }
            else if (pnlEstado.IsVisible)
            {
                CmbQualityStates.Focus();
            }
            else if (pnlLote.IsVisible)
            {
                TxtLote.Focus();
            }
            else if (pnlFecha.IsVisible)
            {
                if (TxtFechaFabricacion.IsVisible)
                {
                    TxtFechaFabricacion.Focus();
                }
                else
                {
                    TxtFechaVencimiento.Focus();
                }
            }
            else
            {
                addInventoryViewModel.OnAceptarCommand();
            }
        }

        /// <summary>
        /// The pack quantity always leads to the pack type picker, since both sit in panelAltQty.
        /// </summary>
        private void qtyPack_Completed(object sender, System.EventArgs e)
        {
            qtyType.Focus();
        }

        /// <summary>
        /// Picking a pack type advances the cascade from quality state onward. This event fires on
        /// any change of the selected index, including ones set from code.
        /// </summary>
        private void qtyType_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (pnlEstado.IsVisible)
            {
                CmbQualityStates.Focus();
            }
            else if (pnlLote.IsVisible)
            {
                TxtLote.Focus();
            }
            else if (pnlFecha.IsVisible)
            {
                if (TxtFechaFabricacion.IsVisible)
                {
                    TxtFechaFabricacion.Focus();
                }
                else
                {
                    TxtFechaVencimiento.Focus();
                }
            }
            else
            {
                addInventoryViewModel.OnAceptarCommand();
            }
        }

        /// <summary>
        /// Choosing a quality state continues with the lot, then the dates, then acceptance.
        /// </summary>
        private void CmbQualityStates_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (pnlLote.IsVisible)
            {
                TxtLote.Focus();
            }
            else if (pnlFecha.IsVisible)
            {
                if (TxtFechaFabricacion.IsVisible)
                {
                    TxtFechaFabricacion.Focus();
                }
                else
                {
                    TxtFechaVencimiento.Focus();
                }
            }
            else
            {
                addInventoryViewModel.OnAceptarCommand();
            }
        }

        /// <summary>
        /// The expiry date is the last field in the order, so Enter on it always accepts.
        /// </summary>
        private void TxtFechaVencimiento_Completed(object sender, System.EventArgs e)
        {
            addInventoryViewModel.OnAceptarCommand();
        }
    }
}
