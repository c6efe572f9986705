/*
 * Exposes three navigation commands for the query menu; each one, created in the constructor,
 * calls Shell.Current.GoToAsync with the route of the location, LPN, or serial-and-reference query
 * page.
 */
using System.Windows.Input;
using Xamarin.Forms;

namespace Dalvodex.App.ViewModels.Queries
{
    public class QueriesViewModel
    {
        public ICommand UbicacionCommand { get; set; }
        public ICommand LpnCommand { get; set; }
        public ICommand SerialReferenciaCommand { get; set; }

        /// <summary>
        /// No canExecute delegate is passed, so every command stays enabled.
        /// </summary>
        public QueriesViewModel()
        {
            UbicacionCommand = new Command(OnUbicacionCommand);
            LpnCommand = new Command(OnLpnCommand);
            SerialReferenciaCommand = new Command(OnSerialReferenciaCommand);
        }

        async void OnUbicacionCommand() => await Shell.Current.GoToAsync("/QueryLocationPage");

        async void OnLpnCommand() => await Shell.Current.GoToAsync("/QueryLpnPage");

        async void OnSerialReferenciaCommand() =>
            await Shell.Current.GoToAsync("/QuerySerialAndReferencePage");
    }
}
