/*
 * Page bound to a fresh view model that broadcasts a MessagingCenter message when the handler
 * wired in XAML fires.
 */
using Dalvodex.App.ViewModels.Queries;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Dalvodex.App.Views.Queries
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class QueryReferencePage : ContentPage
    {
        public QueryReferencePage()
        {
            InitializeComponent();
            BindingContext = new QueryReferenceViewModel();
        }

        private void ubicacion_Completed(object sender, EventArgs e)
        {
            // The sender is a string, so subscribers must call Subscribe<string> with this same
            // message name to receive it.
            MessagingCenter.Send("QueryEnterKeyReference", "QueryEnterKeyReference");
        }
    }
}
