/*
 * Shows the serial-number entry and list and reaches its view model only through MessagingCenter.
 * Each message's sender and name are the same string.
 */
using System;
using System.Threading.Tasks;
using Dalvodex.App.ViewModels.Tasks;
using Xamarin.Forms;

namespace Dalvodex.App.Views.Tasks;

public partial class SerialNumbersPage : ContentPage
{
	public SerialNumbersPage()
	{
		InitializeComponent();
		BindingContext = new SerialNumbersViewModel();
		SetFocus();
    }
	void Entry_Completed(object sender, EventArgs e)
	{
		MessagingCenter.Send("TipoCompleteSerialCode", "TipoCompleteSerialCode");
		code.Focus();
	}

	private void BtnBorrar_Clicked(object sender, EventArgs e)
	{
		var serialCode= ((ImageButton)sender).BindingContext as SerialNumber;
        MessagingCenter.Send("DeleteTipoCompleteSerialCode", "DeleteTipoCompleteSerialCode", serialCode);
    }
	private async void SetFocus()
	{
		// Focus on the code entry is requested 500 ms after construction.
		await Task.Delay(500);
		code.Focus();
    }
}
