/*
 * Sends the tapped inbound order line to MessagingCenter subscribers, then navigates back one
 * page.
 */
using Dalvodex.Api.Entity.Common.Models.Entities.Security.Tasks;
using Dalvodex.App.ViewModels.Tasks;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Dalvodex.App.Views.Tasks
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TaskSkuPage : ContentPage
    {
        public TaskSkuPage()
        {
            InitializeComponent();
            BindingContext = new TaskSkuViewModel();
        }

        private async void TapSelectCode(object sender, EventArgs e)
        {
            // If the tap parameter is not a VibInboundOrderlinesVo1, data is null and null is
            // sent.
            VibInboundOrderlinesVo1 data = ((TappedEventArgs)e).Parameter as VibInboundOrderlinesVo1;
            MessagingCenter.Send("SelectInboundCode", "SelectInboundCode", data);
            // Send runs before this, so subscribers get the selection before the page is popped.
            await Shell.Current.GoToAsync("..");
        }
    }
}
