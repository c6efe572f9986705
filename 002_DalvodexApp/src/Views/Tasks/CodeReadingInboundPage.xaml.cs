/*
 * Code-behind that binds the page to a new view model and, when an entry is completed, broadcasts
 * a message and moves focus back to the code field.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Dalvodex.App.ViewModels.Tasks;

namespace Dalvodex.App.Views.Tasks
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CodeReadingInboundPage : ContentPage
    {
        public CodeReadingInboundPage()
        {
            InitializeComponent();

            // Each page instance creates its own view model, so nothing bound here is shared
            // between pages.
            this.BindingContext = new CodeReadingInboundViewModel();           
                
                
        }
    
        private void Entry_Completed(object sender, EventArgs e)
        {
            // The sender string and the message name are both "CodeReadingInbound", so only
            // subscribers registered for string senders under that name receive it.
            MessagingCenter.Send<string>("CodeReadingInbound", "CodeReadingInbound");
            this.code.Focus();
        }
    }
}
