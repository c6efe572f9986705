/*
 * Loads the client's feature settings for the session's node, depot and owner, turns each Y/N
 * value into a switch state, and puts the list both in GlobalSetting.ConfigsAdmin and in the bound
 * collection. A tap goes to SaveCommand, which sends the flipped value and then reloads the whole
 * list, so the switches show what the server stored. LoadSettings starts from the constructor as
 * async void, so its failures surface only as alerts.
 */
using Dalvodex.Api.Entity.Common.Models.Entities.Settings;
using Dalvodex.Api.Entity.Common.Models.Entities.Settings.DTO;
using System;
using System.Collections.ObjectModel;

namespace Dalvodex.App.ViewModels.ConfigAdmin
{
    /// <summary>
    /// The client's features as switches; a tap flips one on the server.
    /// </summary>
    public class ConfigAdminViewModel : BaseViewModel
    {
        ObservableCollection<VmtmFeatureOwnerDepot> configsSystem;
        public ObservableCollection<VmtmFeatureOwnerDepot> ConfigsSystem { get => configsSystem; set => SetValue(ref configsSystem, value); }

        public ConfigAdminViewModel()
        {
            LoadSettings();
        }

        private async void LoadSettings()
        {
            try
            {
                var login = GlobalSetting.GetInstance().Login;
                var response = await ApiManager.GetAllSettingsByClient(new TmtSettingsDto()
                {
                    NodeName = login.selectedNode,
                    DepotId = login.selectedDepot_id,
                    OwnerId = login.selectedOwner_id
                });
                if (!response.IsSuccessStatusCode)
                {
                    // On a 401 the token is renewed and the load starts over; any other refusal
                    // shows a message and leaves the previous list in place.
                    if (await IsRefreshToken(response))
                        LoadSettings();
                    else
                        NoSuccessApi("No se pudo obtener los datos de configuracion Administrativa");
                    return;
                }
                var configs = await ConvertListData<VmtmFeatureOwnerDepot>(response);
                // Only an exact "Y" turns a switch on; "N", null or "y" all give false.
                configs.ForEach(x => x.ValueBool = x.Value == "Y");
                GlobalSetting.GetInstance().ConfigsAdmin = configs;
                // A new collection replaces the old one, so the setter raises a change and the
                // page rebinds.
                ConfigsSystem = new ObservableCollection<VmtmFeatureOwnerDepot>(configs);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                PageDialog.Alert("Ha ocurrido un error inesperado, vuelve a cargar la página", "Error inesperado", "Aceptar");
            }
        }

        public async void SaveCommand(VmtmFeatureOwnerDepot feature)
        {
            // IsBusy drops a second tap while a save is still running, and a null feature is
            // ignored.
            if (IsBusy || feature == null)
                return;
            IsBusy = true;
            try
            {
                var login = GlobalSetting.GetInstance().Login;
                // Value sends the opposite of the current ValueBool: a switch shown on (true) is
                // sent as "N". A null Fte_Id is sent as 0.
                var response = await ApiManager.UpdateFeatureByClient(new UpdateFeatureDto()
                {
                    NodeName = login.selectedNode,
                    Odp_id = (int)feature.Odp_Id,
                    Fte_id = (int)(feature.Fte_Id ?? 0),
                    UserName = login.user_name,
                    Value = feature.ValueBool ? "N" : "Y"
                });
                if (!response.IsSuccessStatusCode)
                {
                    // IsBusy is cleared before the retry so the repeated SaveCommand passes its
                    // own busy check; the finally clears it again.
                    IsBusy = false;
                    if (await IsRefreshToken(response))
                        SaveCommand(feature);
                    else
                        NoSuccessApi("No se pudo guardar la configuración");
                    return;
                }
                // Reloading replaces every switch with the server's stored state instead of
                // trusting the local flip.
                LoadSettings();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                PageDialog.Alert("Ha ocurrido un error inesperado, vuelve a cargar la página", "Error inesperado", "Aceptar");
            }
            finally
            {
                IsBusy = false;
            }
        }
    }
}
