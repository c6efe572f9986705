/*
 * Code-behind for a Xamarin.Forms page that builds its own FunctionOrderViewModel at construction,
 * uses it as the binding context, and passes tapped order lines to it for deletion.
 */
using Dalvodex.Api.Entity.Common.Models.Entities.Security.Tasks;
using Dalvodex.App.ViewModels.Functions.InpRequest;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Dalvodex.App.Views.Functions.InpRequest
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FunctionOrderPage : ContentPage
    {
        private FunctionOrderViewModel _functionOrderViewModel;

        public FunctionOrderViewModel functionOrderViewModel
        {
            get
            {
                return _functionOrderViewModel;
            }
            set
            {
                // Skips the assignment and the change notification when the new value equals the
                // current one.
                if (object.Equals(_functionOrderViewModel, value))
                {
                    return;
                }

                _functionOrderViewModel = value;
                OnPropertyChanged("functionOrderViewModel");
            }
        }


        public FunctionOrderPage()
        {
            InitializeComponent();
            // Assigning through the property raises the change notification, and the same instance
            // becomes the binding context.
            this.BindingContext = functionOrderViewModel = new FunctionOrderViewModel();
        }



        private void Delete_Tapped(object sender, EventArgs e)
        {
            // A tap parameter of any other type becomes null through "as", and that null is still
            // passed on.
            var param = ((TappedEventArgs)e).Parameter as VibInboundOrderlinesVo1;
            this.functionOrderViewModel.DeleteInbOrderLine(param);
            
        }
      


    }
}
