// Stand-in for Xamarin.Forms' Android FormsAppCompatActivity: LoadApplication makes the app current,
// starts it and shows its MainPage (creating a Shell's current page, as the Shell renderer does).
// Pages shown are platform-enabled (their alerts go out) and get Appearing/Disappearing as on a
// phone: Shell already sends them for its own navigation and modals; this adds what a renderer
// would send when the MainPage is replaced, when a modal is pushed or popped over a page that is
// not a Shell, and when a TabbedPage switches tabs. The back key goes to the pages as on a phone.
using System.Linq;
using Android.App;

namespace Xamarin.Forms.Platform.Android
{
    public class FormsAppCompatActivity : Activity
    {
        protected void LoadApplication(Application application)
        {
            Application.SetCurrentApplication(application);
            application.PropertyChanging += (s, e) =>
            {
                if (e.PropertyName == nameof(Application.MainPage))
                    application.MainPage?.SendDisappearing();
            };
            application.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName != nameof(Application.MainPage))
                    return;
                Show(application.MainPage);
            };
            application.ModalPushed += (s, e) =>
            {
                if (application.MainPage is Shell)
                    return;
                Below(application, e.Modal)?.SendDisappearing();
                e.Modal.SendAppearing();
            };
            application.ModalPopped += (s, e) =>
            {
                if (application.MainPage is Shell)
                    return;
                e.Modal.SendDisappearing();
                (application.MainPage.Navigation.ModalStack.LastOrDefault() ?? application.MainPage).SendAppearing();
            };
            application.PageAppearing += (s, page) =>
            {
                page.IsPlatformEnabled = true;  // as a page's renderer does: its alerts now go out
                if (page is TabbedPage tabs && !tabs.IsSet(TabsHooked))
                {
                    tabs.SetValue(TabsHooked, true);
                    tabs.PropertyChanging += (o, e) => { if (e.PropertyName == nameof(TabbedPage.CurrentPage)) tabs.CurrentPage?.SendDisappearing(); };
                    tabs.PropertyChanged += (o, e) => { if (e.PropertyName == nameof(TabbedPage.CurrentPage)) tabs.CurrentPage?.SendAppearing(); };
                }
            };
            application.SendStart();
            Show(application.MainPage);
        }

        /// <summary>Shows a MainPage: a Shell's pages given by ContentTemplate are created when shown (on
        /// a phone the Shell renderer does it for the current content, now and after each navigation).</summary>
        static void Show(Page page)
        {
            if (page == null)
                return;
            page.IsPlatformEnabled = true;
            if (page is Shell shell)
            {
                void Create() => (shell.CurrentItem?.CurrentItem?.CurrentItem as IShellContentController)?.GetOrCreateContent();
                shell.PropertyChanged += (s, e) => { if (e.PropertyName == nameof(Shell.CurrentState)) Create(); };
                Create();
            }
            page.SendAppearing();
        }

        /// <summary>The back key goes to the top modal page or the MainPage (a Shell or NavigationPage
        /// pops its stack); unhandled, a modal page is popped, else the activity finishes.</summary>
        public override void OnBackPressed()
        {
            var main = Application.Current?.MainPage;
            var modal = main?.Navigation.ModalStack.LastOrDefault();
            if (main == null || (modal ?? main).SendBackButtonPressed())
                return;
            if (modal != null)
                main.Navigation.PopModalAsync();
            else
                base.OnBackPressed();
        }

        static readonly BindableProperty TabsHooked = BindableProperty.CreateAttached("TabsHooked", typeof(bool), typeof(FormsAppCompatActivity), false);

        static Page Below(Application application, Page modal)
        {
            var stack = application.MainPage.Navigation.ModalStack;
            var i = stack.ToList().IndexOf(modal);
            return i > 0 ? stack[i - 1] : application.MainPage;
        }
    }
}
