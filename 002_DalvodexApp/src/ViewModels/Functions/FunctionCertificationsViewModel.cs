using System.Windows.Input;
using Xamarin.Forms;

namespace Dalvodex.App.ViewModels.Functions
{
    /// <summary>
    /// Menu de certificaciones; "Salida" abre el menu de certificaciones de salida.
    /// </summary>
    public class FunctionCertificationsViewModel
    {
        public ICommand OutputCommand { get; set; }

        public FunctionCertificationsViewModel()
        {
            OutputCommand = new Command(OnOutputCommand);
        }

        async void OnOutputCommand() => await Shell.Current.GoToAsync("/FunctionCertificationsOutputPage");
    }
}
