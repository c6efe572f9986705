/*
 * Code-behind for a reusable content view whose layout is defined in compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Dalvodex.App.Views.Templates
{   
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class LpnTemplate : ContentView
	{
		public LpnTemplate ()
		{
			// Builds the XAML-defined children; named elements stay null until this runs.
			InitializeComponent();
		}
	}
}
