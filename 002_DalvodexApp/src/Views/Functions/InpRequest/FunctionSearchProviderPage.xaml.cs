/*
 * Backs a provider search page: the constructor creates one view model and makes it the binding
 * context, pressing completion in the search field asks that view model to load data, and tapping
 * an entry hands the tapped provider to it.
 */
using Dalvodex.App.ViewModels.Functions.InpRequest;
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.KeyboardHelper;

namespace Dalvodex.App.Views.Functions.InpRequest
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FunctionSearchProviderPage : ContentPage
    {
        private ViewModels.Functions.InpRequest.FunctionSearchProviderViewModel _functionSearchProviderViewModel;

        public FunctionSearchProviderPage()
        {
            InitializeComponent();
            // The property setter keeps the view model, so both handlers reach the instance the
            // XAML binds to.
            BindingContext = this.functionSearchProviderViewModel = new ViewModels.Functions.InpRequest.FunctionSearchProviderViewModel();

        }

        private void SelecSearch_Tapped(object sender, EventArgs e)
        {
            // The tap's CommandParameter is cast with "as", so a parameter of another type reaches
            // SetProvider as null.
            Models.Functions.VmtProvidersVo1 provider = ((TappedEventArgs)e).Parameter as Models.Functions.VmtProvidersVo1;
            this.functionSearchProviderViewModel.SetProvider(provider);
        }

        private void search_Completed(object sender, EventArgs e)
        {
            functionSearchProviderViewModel.GetData();
        }

        public ViewModels.Functions.InpRequest.FunctionSearchProviderViewModel functionSearchProviderViewModel
        {
            get { return _functionSearchProviderViewModel; }
            set
            {
                // Reassigning the same instance, or null over null, raises no property change.
                if (Equals(_functionSearchProviderViewModel, value))
                {
                    return;
                }
                _functionSearchProviderViewModel = value;
                OnPropertyChanged(nameof(functionSearchProviderViewModel));
            }
        }
    }
}
