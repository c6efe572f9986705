/*
 * Signs the user in against a chosen database node and stores the answer as the session login.
 * LoadNodes fills the node list and preselects the first node. OnLoginClicked checks the inputs
 * and posts the node, user and password. On success it puts the returned LoginModel, with
 * selectedNode set, into GlobalSetting and then navigates to "locatepage". Connection errors in
 * either step end in an alert.
 */
using Dalvodex.Api.Entity.Common.Models.Entities.Security.Access;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;

namespace Dalvodex.App.ViewModels.Login
{
    /// <summary>
    /// Sign-in: the node, the user and the password; the answer becomes the session's login.
    /// </summary>
    public class LoginViewModel : BaseViewModel
    {
        List<TmtnDatabaseNode> nodes;
        public List<TmtnDatabaseNode> Nodes { get => nodes; set => SetValue(ref nodes, value); }

        TmtnDatabaseNode node;
        public TmtnDatabaseNode Node { get => node; set => SetValue(ref node, value); }

        string user;
        public string User { get => user; set => SetValue(ref user, value); }

        string password;
        public string Password { get => password; set => SetValue(ref password, value); }

        public string Version => GlobalSetting.Version;

        public ICommand LoginCommand { get; }

        public LoginViewModel()
        {
            LoginCommand = new Command(OnLoginClicked);
        }

        public async void LoadNodes()
        {
            try
            {
                var response = await ApiManager.GetNodes();
                if (!response.IsSuccessStatusCode)
                {
                    NoSuccessApi("No se pudo obtener los nodos");
                    return;
                }
                Nodes = await ConvertListData<TmtnDatabaseNode>(response);
                // Keeps a node already chosen; only an empty choice takes the first node, and it
                // stays null when the list is empty.
                Node ??= Nodes.FirstOrDefault();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                PageDialog.Alert("No se pudo conectar con el servidor", "Error", "Aceptar");
            }
        }

        private async void OnLoginClicked()
        {
            // A second tap while a login runs is ignored.
            if (IsBusy)
                return;
            if (Node == null || string.IsNullOrWhiteSpace(User) || string.IsNullOrWhiteSpace(Password))
            {
                PageDialog.Alert("Ingrese el nodo, el usuario y la contraseña", "Iniciar Sesión", "Aceptar");
                return;
            }

            IsBusy = true;
            try
            {
                PageDialog.ShowLoading("Iniciando sesión");
                var response = await ApiManager.Login(new LoginModelQuery() { dbnode = Node.dbnode, username = User, password = Password });
                PageDialog.HideLoading();
                if (!response.IsSuccessStatusCode)
                {
                    NoSuccessApi(await ErrorMessage(response, "No se pudo iniciar sesión"));
                    return;
                }

                // First() throws on an empty answer, which lands in the catch and shows its
                // connection alert.
                var login = (await ConvertListData<LoginModel>(response)).First();
                // The chosen node is added to the login; the function screens send
                // login.selectedNode with their requests.
                login.selectedNode = Node.dbnode;
                GlobalSetting.GetInstance().Login = login;
                Password = string.Empty;
                await Shell.Current.GoToAsync("locatepage");
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                PageDialog.Alert("No se pudo conectar con el servidor", "Error", "Aceptar");
            }
            finally
            {
                // Hides the loading dialog on the exception paths too; on the normal path it has
                // already been hidden.
                PageDialog.HideLoading();
                IsBusy = false;
            }
        }
    }
}
