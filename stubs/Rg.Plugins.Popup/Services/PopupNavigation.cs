// Stand-in for Rg.Plugins.Popup's PopupNavigation (the package is not served by the registry
// here): popups are pushed on and popped off Application.Current.MainPage's modal stack
// (Navigation.PushModalAsync / PopModalAsync), on the main thread.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Services
{
    public interface IPopupNavigation
    {
        /// <summary>The popups now open, bottom first.</summary>
        IReadOnlyList<PopupPage> PopupStack { get; }

        Task PushAsync(PopupPage page, bool animate = true);

        /// <summary>Closes every open popup (none open: nothing to do).</summary>
        Task PopAllAsync(bool animate = true);

        /// <summary>Closes the given popup if it is the top modal page.</summary>
        Task RemovePageAsync(PopupPage page, bool animate = true);
    }

    public static class PopupNavigation
    {
        static IPopupNavigation instance;

        public static IPopupNavigation Instance => instance ??= new PopupNavigationImpl();
    }

    public class PopupNavigationImpl : IPopupNavigation
    {
        static INavigation Navigation =>
            Application.Current?.MainPage?.Navigation
            ?? throw new InvalidOperationException("PopupNavigation: there is no Application.Current.MainPage to show popups on.");

        static Page TopModal(INavigation navigation) => navigation.ModalStack.LastOrDefault();

        public IReadOnlyList<PopupPage> PopupStack =>
            Application.Current?.MainPage?.Navigation.ModalStack.OfType<PopupPage>().ToList()
            ?? (IReadOnlyList<PopupPage>)Array.Empty<PopupPage>();

        public Task PushAsync(PopupPage page, bool animate = true)
        {
            if (page == null)
                throw new ArgumentNullException(nameof(page));
            return OnMainThread(() => Navigation.PushModalAsync(page, animate));
        }

        public Task PopAllAsync(bool animate = true) => OnMainThread(async () =>
        {
            var navigation = Application.Current?.MainPage?.Navigation;
            if (navigation == null)
                return;
            while (TopModal(navigation) is PopupPage)
                await navigation.PopModalAsync(animate);
        });

        public Task RemovePageAsync(PopupPage page, bool animate = true) => OnMainThread(async () =>
        {
            var navigation = Navigation;
            // Pops the page only when it is the top modal page; a popup lower down or not shown is
            // left open without any error, unlike Rg.Plugins.Popup, which removes a popup from
            // anywhere in its stack and throws for a page that is not in it.
            if (page != null && ReferenceEquals(TopModal(navigation), page))
                await navigation.PopModalAsync(animate);
        });

        static bool InvokeRequired
        {
            get
            {
                try
                {
                    return Device.IsInvokeRequired;
                }
                catch (InvalidOperationException)
                {
                    return false;   // Forms.Init not called: no main thread to go to
                }
            }
        }

        static Task OnMainThread(Func<Task> action)
        {
            if (!InvokeRequired)
            {
                try
                {
                    return action();
                }
                catch (Exception ex)
                {
                    return Task.FromException(ex);
                }
            }

            var done = new TaskCompletionSource<bool>();
            Device.BeginInvokeOnMainThread(() =>
            {
                try
                {
                    action().ContinueWith(t =>
                    {
                        if (t.IsFaulted)
                            done.TrySetException(t.Exception.InnerExceptions);
                        else if (t.IsCanceled)
                            done.TrySetCanceled();
                        else
                            done.TrySetResult(true);
                    }, TaskContinuationOptions.ExecuteSynchronously);
                }
                catch (Exception ex)
                {
                    done.TrySetException(ex);
                }
            });
            return done.Task;
        }
    }
}
