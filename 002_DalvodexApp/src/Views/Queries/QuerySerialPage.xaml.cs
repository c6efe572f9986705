/*
 * Page that loads its XAML layout, binds to a new QuerySerialViewModel, and broadcasts a message
 * when an entry finishes.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Dalvodex.App.ViewModels.Queries;

namespace Dalvodex.App.Views.Queries
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class QuerySerialPage : ContentPage
    {
        public QuerySerialPage()
        {
            InitializeComponent();
            BindingContext = new QuerySerialViewModel();
        }

        private void ubicacion_Completed(object sender, System.EventArgs e)
        {
            // The string serves as both sender and message, so subscribers must use
            // Subscribe<string> with this message name.
            MessagingCenter.Send("QueryEnterKeySerial", "QueryEnterKeySerial");
        }
    }
}
