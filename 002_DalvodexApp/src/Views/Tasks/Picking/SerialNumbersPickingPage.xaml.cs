/*
 * Serves serial-number entry for a picking task. The page creates its view model and uses it as
 * the binding context. Once the page opens, it moves focus to the code field. Each completed entry
 * goes to CompleteSerial, and each row's delete button passes its serial to the same view model
 * for removal.
 */
using Dalvodex.App.ViewModels;
using Dalvodex.App.ViewModels.Tasks;
using Dalvodex.App.ViewModels.Tasks.Picking;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Dalvodex.App.Views.Tasks.Picking
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SerialNumbersPickingPage : ContentPage
    {
        SerialNumbersPickingViewModel _serialVM;
        public SerialNumbersPickingViewModel serialVM
        {
            get => _serialVM; set
            {
                // Raises PropertyChanged only on a real change, so assigning the same instance
                // again notifies no one.
                if (Equals(_serialVM, value))
                {
                    return;
                }

                _serialVM = value;
                OnPropertyChanged(nameof(serialVM));
            }
        }


        public SerialNumbersPickingPage()
        {
            InitializeComponent();
            this.BindingContext = serialVM = new SerialNumbersPickingViewModel();
            SetFocus();


        }

        private void Entry_Completed(object sender, EventArgs e)
        {
            serialVM.CompleteSerial();
            // Puts focus back on the code field so the next serial can be typed without a tap.
            code.Focus();
        }

        private void BtnBorrar_Clicked(object sender, EventArgs e)
        {
            // Reads the tapped button's BindingContext as the SerialNumber to remove. A context of
            // another type yields null.
            var serial = (((ImageButton)sender).BindingContext as SerialNumber);
            serialVM.DeleteSerialNumnberFromList(serial);

        }

        async void SetFocus()
        {
            // Called without await from the constructor, so focus is requested about 500 ms after
            // construction returns.
            await Task.Delay(500);
            this.code.Focus();
        }
    }
}
