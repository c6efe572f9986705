using Dalvodex.App.ViewModels.Tasks.Picking;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Dalvodex.App.Views.Tasks.Picking
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ReAsignPickingPage : ContentPage
	{
		public ReAsignPickingPage ()
		{
			InitializeComponent ();
            // Each page instance gets its own new view model, which bindings in the page's XAML
            // resolve against.
            BindingContext = new ReAsignPickingViewModel();
		}
    }
}
