namespace Dalvodex.App.Views.Tasks {
    using System;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    
    
    [global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class InventoryRecountTaskPage : global::Xamarin.Forms.ContentPage {
        
        public InventoryRecountTaskPage() {
            this.InitializeComponent();
            this.BindingContext = new global::Dalvodex.App.ViewModels.Tasks.InventoryRecountTaskViewModel();
        }
        
        private void terminar_Completed(object sender, EventArgs e) {
            MessagingCenter.Send<string>("TaskEnterKeyInvRecount", "TaskEnterKeyInvRecount");
        }
    }
}
