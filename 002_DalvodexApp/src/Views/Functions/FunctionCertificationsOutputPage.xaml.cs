/*
 * Shows a Xamarin.Forms page, with its XAML compiled at build time, whose bindings resolve against
 * a new view model.
 */
using Dalvodex.App.ViewModels.Functions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Dalvodex.App.Views.Functions
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class FunctionCertificationsOutputPage : ContentPage
	{
		public FunctionCertificationsOutputPage()
		{
			InitializeComponent();
			// Each page instance creates its own view model as the binding source.
			BindingContext = new FunctionCertificationsOutputViewModel();
		}
	}
}
