/*
 * Page whose entry field, each time input is completed, asks its own view model to add to a local
 * serial-number list, then clears the field and focuses it again for the next code.
 */
using Dalvodex.App.ViewModels.Tasks.Picking;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Dalvodex.App.Views.Tasks.Picking
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CodeReadingPickingPage : ContentPage
    {
        CodeReadingPickingViewModel _codeReadingPickingViewModel;
        public CodeReadingPickingViewModel codeReadingPickingViewModel

        {
            get => _codeReadingPickingViewModel;
            set {
                // Equal values return early so no change notification fires.
                if (object.Equals(_codeReadingPickingViewModel, value))
                    return;

                _codeReadingPickingViewModel = value;
                OnPropertyChanged("codeReadingPickingViewModel");
            }
        }
        public CodeReadingPickingPage()
        {
            InitializeComponent ();
            // Setting through the property raises its notification, and the same instance becomes
            // the binding context.
            BindingContext = codeReadingPickingViewModel = new CodeReadingPickingViewModel ();
        }

        private void code_Completed(object sender, System.EventArgs e)
        {
            codeReadingPickingViewModel.AddSerialNumnberToLocalList();
            // Clearing and refocusing lets the next code be entered straight away.
            code.Text = "";
            code.Focus();
        }
    }

}
