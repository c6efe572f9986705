/*
 * Exposes one navigation command per function menu entry; each command only calls
 * Shell.Current.GoToAsync with a fixed route and holds no other state.
 */
using System.Windows.Input;
using Xamarin.Forms;

namespace Dalvodex.App.ViewModels.Functions
{
    /// <summary>
    /// Menu commands of the functions page; each one pushes a function page onto the current Shell
    /// stack.
    /// </summary>
    public class FunctionsViewModel
    {
        /// <summary>
        /// The setters are public, so a page can replace a command after construction.
        /// </summary>
        public ICommand RelocalizarCommand { get; set; }
        public ICommand TrasladosCommand { get; set; }
        public ICommand RTACommand { get; set; }
        public ICommand PedEntradaCommand { get; set; }
        public ICommand AlistamientoCommand { get; set; }
        public ICommand CertificacionesCommand { get; set; }

        /// <summary>
        /// Each string must match a route registered with Shell for GoToAsync to find the page.
        /// </summary>
        public FunctionsViewModel()
        {
            RelocalizarCommand = new Command(async () => await Shell.Current.GoToAsync("/FunctionRelocatePage"));
            TrasladosCommand = new Command(async () => await Shell.Current.GoToAsync("/FunctionTransfersPage"));
            RTACommand = new Command(async () => await Shell.Current.GoToAsync("/FunctionRTAPage"));
            PedEntradaCommand = new Command(async () => await Shell.Current.GoToAsync("/FunctionInpRequestPage"));
            AlistamientoCommand = new Command(async () => await Shell.Current.GoToAsync("/FunctionEnlistmentPage"));
            CertificacionesCommand = new Command(async () => await Shell.Current.GoToAsync("/FunctionCertificationsPage"));
        }
    }
}
