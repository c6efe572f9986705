/*
 * Menu page bound to a MenuViewModel that resolves a download service through DependencyService,
 * listens for its file-downloaded event, and reloads the view model's tasks whenever the page
 * appears.
 */
using System;
using Dalvodex.App.Models.DownloadManager;
using Dalvodex.App.Services.DownloadManager;
using Dalvodex.App.ViewModels.Menu;
using Dalvodex.App.Views.Login;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using EventArgs = System.EventArgs;

namespace Dalvodex.App.Views.Menu
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MenuPage : ContentPage
    {
        private IDownloadManager downloader;

        /// <summary>
        /// Kept as a field so OnAppearing reaches the same instance used as BindingContext.
        /// </summary>
        MenuViewModel menuViewModel;

        public MenuPage()
        {
            // If no IDownloadManager is registered this yields null, and the subscription below
            // throws.
            downloader = DependencyService.Get<IDownloadManager>();

            //Instanciamos
            InitializeComponent();

            //Modelo de enlace
            BindingContext = menuViewModel = new MenuViewModel();

            downloader.OnFileDownloaded += OnFileDownloaded;
        }

        private async void Button_Clicked(object sender, EventArgs e)
        {
        }

        private void OnFileDownloaded(object sender, DownloadEventArgs e)
        {

        }

        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            DisplayAlert("Dalvodex", "Estas usando la ultima version actualizada", "Cerrar");
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Runs on every appearance, so tasks reload when navigating back.
            menuViewModel.LoadTasks();
        }
    }
}
