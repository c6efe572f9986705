using System.Windows.Input;
using Xamarin.Forms;

namespace Dalvodex.App.ViewModels.Functions
{
    /// <summary>
    /// Menu de certificaciones de salida: picking de saldos (pantalla de telefono o de tableta) y
    /// auditoria de cajas.
    /// </summary>
    public class FunctionCertificationsOutputViewModel
    {
        public ICommand BalancePickingCommand { get; set; }
        public ICommand BoxAuditCommand { get; set; }

        public FunctionCertificationsOutputViewModel()
        {
            BalancePickingCommand = new Command(OnBalancePickingCommand);
            BoxAuditCommand = new Command(OnBoxAuditCommand);
        }

        /// <summary>
        /// A tablet gets the three-column layout of the same job.
        /// </summary>
        async void OnBalancePickingCommand() =>
            await Shell.Current.GoToAsync(Device.Idiom == TargetIdiom.Tablet ? "/PickingSaldosTabletPage" : "/PickingSaldosPage");

        async void OnBoxAuditCommand() => await Shell.Current.GoToAsync("/BoxAuditPage");
    }
}
