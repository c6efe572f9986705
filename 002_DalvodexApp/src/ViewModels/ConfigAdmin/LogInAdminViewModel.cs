/*
 * Checks the administrator's user and password against the server for the session's node, depot
 * and owner. On success it clears the password and opens the feature settings page. A refused call
 * either renews the token and tries again or shows the server's reason.
 */
using Dalvodex.Api.Entity.Common.Models.Entities.Security.Access;
using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace Dalvodex.App.ViewModels.ConfigAdmin
{
    /// <summary>
    /// The administrator's sign-in for the session's node, depot and owner; it opens the
    /// client's feature switches.
    /// </summary>
    public class LogInAdminViewModel : BaseViewModel
    {
        string user;
        public string User { get => user; set => SetValue(ref user, value); }

        string password;
        public string Password { get => password; set => SetValue(ref password, value); }

        public string Version => GlobalSetting.Version;

        public ICommand LoginCommand { get; }

        public LogInAdminViewModel()
        {
            LoginCommand = new Command(OnLoginClicked);
        }

        private async void OnLoginClicked()
        {
            if (IsBusy)
                return;
            // Empty fields are rejected before IsBusy is set, so no call is made.
            if (string.IsNullOrWhiteSpace(User) || string.IsNullOrWhiteSpace(Password))
            {
                PageDialog.Alert("Ingrese el usuario y la contraseña", "Administrador", "Aceptar");
                return;
            }

            IsBusy = true;
            try
            {
                var login = GlobalSetting.GetInstance().Login;
                var response = await ApiManager.LoginByAdmin(new LoginAdminModelQuery()
                {
                    NodeName = login.selectedNode,
                    Username = User,
                    Password = Password,
                    DepotId = login.selectedDepot_id,
                    OwnerId = login.selectedOwner_id
                });
                if (!response.IsSuccessStatusCode)
                {
                    // IsBusy is cleared before the retry so the repeated OnLoginClicked passes its
                    // busy check.
                    IsBusy = false;
                    if (await IsRefreshToken(response))
                        OnLoginClicked();
                    else
                        NoSuccessApi(await ErrorMessage(response, "No se pudo iniciar sesión"));
                    return;
                }
                // The password is cleared once accepted, so the view model does not keep it after
                // sign-in.
                Password = string.Empty;
                await Shell.Current.GoToAsync("/ConfigAdminPage");
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                // Any exception, including one during navigation, is reported as a connection
                // failure.
                PageDialog.Alert("No se pudo conectar con el servidor", "Error", "Aceptar");
            }
            finally
            {
                IsBusy = false;
            }
        }
    }
}
