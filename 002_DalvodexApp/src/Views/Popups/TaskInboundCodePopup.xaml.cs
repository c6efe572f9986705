/*
 * Shows the given inbound order lines through its view model; tapping one broadcasts it as a
 * "SelectInboundCode" message and then closes the popups.
 */
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Dalvodex.Api.Entity.Common.Models.Entities.Security.Tasks;
using Dalvodex.App.ViewModels.Popups;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Dalvodex.App.Views.Popups
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TaskInboundCodePopup : PopupPage
    {
        public TaskInboundCodePopup(System.Collections.Generic.List<VibInboundOrderlinesVo1> listCodes)
		{
			InitializeComponent();
			BindingContext = new TaskInboundCodePopupViewModel(listCodes);
        }

        async void TapSelectCode(object sender, System.EventArgs e)
        {
            // The tap gesture's parameter carries the tapped line; the "as" cast yields null for
            // any other type, and null is then sent.
            var dato = ((TappedEventArgs)e).Parameter as VibInboundOrderlinesVo1;
            MessagingCenter.Send<string, VibInboundOrderlinesVo1
            >("SelectInboundCode", "SelectInboundCode", dato);
            
            // PopAllAsync closes every open popup, not only this one.
            await PopupNavigation.Instance.PopAllAsync();
        }
    }
}
