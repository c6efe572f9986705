/*
 * Code-behind for a Xamarin.Forms page whose XAML layout is compiled at build time.
 */
namespace Dalvodex.App.Views.Tasks {
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;


    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CurrentLinePickingTaskPage : ContentPage {
        
        public CurrentLinePickingTaskPage() {
            // InitializeComponent creates the controls declared in the paired XAML; without it the
            // page stays empty.
            this.InitializeComponent();
        }
    }
}
