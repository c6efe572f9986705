/*
 * Loads the app's XAML, then makes AppShell the main page.
 */
using Xamarin.Forms;

namespace Dalvodex.App
{
    public partial class App : Application
    {
        public App()
        {
            InitializeComponent();

            MainPage = new AppShell();
        }
    }
}
