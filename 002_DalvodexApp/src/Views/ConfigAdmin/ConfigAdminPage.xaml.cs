/*
 * Builds the page, makes a new ConfigAdminViewModel its binding context, and passes the item
 * behind a tapped switch to that view model's SaveCommand.
 */
using Dalvodex.Api.Entity.Common.Models.Entities.Settings;
using Dalvodex.App.ViewModels.ConfigAdmin;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Dalvodex.App.Views.ConfigAdmin
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ConfigAdminPage : ContentPage
    {
        ConfigAdminViewModel acm;
        private ConfigAdminViewModel configAdmin
        {
            get { return acm; }
            set
            {
                // Assigning the same instance again returns early, so no change notification is
                // raised.
                if (object.Equals(acm, value))
                {
                    return;
                }
                acm = value;
                OnPropertyChanged("configAdmin");
            }
        }

        public ConfigAdminPage()
        {
            InitializeComponent();

            BindingContext = configAdmin = new ConfigAdminViewModel();
        }

        private void changeSwitch_Tapped(object sender, EventArgs e)
        {
            // The direct cast throws if e is not TappedEventArgs; a parameter of another type
            // becomes null and is still passed on.
            VmtmFeatureOwnerDepot vFD = ((TappedEventArgs)e).Parameter as VmtmFeatureOwnerDepot;
            configAdmin.SaveCommand(vFD);
        }
    }
}
