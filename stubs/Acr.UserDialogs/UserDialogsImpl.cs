// Stand-in for Acr.UserDialogs' default IUserDialogs implementation (the package is not served
// by the registry here): alerts, confirms and action sheets are Xamarin.Forms page dialogs on
// Application.Current.MainPage, raised on the main thread; loading and toasts are the static
// state of UserDialogs.
using System;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Acr.UserDialogs
{
    public class UserDialogsImpl : IUserDialogs
    {
        public const string DefaultOkText = "Ok";
        public const string DefaultCancelText = "Cancel";

        public virtual void Alert(string message, string title = null, string okText = null)
        {
            // Fire and forget, as the real Alert: the caller does not wait for the answer.
            _ = AlertAsync(message, title, okText);
        }

        public virtual Task AlertAsync(string message, string title = null, string okText = null, CancellationToken? cancelToken = null)
        {
            // Forms' one-button alert is the two-button one with no accept button.
            return OnMainPage(page => page.DisplayAlert(title, message, null, OrDefault(okText, DefaultOkText)), cancelToken);
        }

        public virtual Task<bool> ConfirmAsync(string message, string title = null, string okText = null, string cancelText = null, CancellationToken? cancelToken = null)
        {
            return OnMainPage(page => page.DisplayAlert(title, message, OrDefault(okText, DefaultOkText), OrDefault(cancelText, DefaultCancelText)), cancelToken);
        }

        public virtual Task<string> ActionSheetAsync(string title, string cancel, string destructive, CancellationToken? cancelToken = null, params string[] buttons)
        {
            return OnMainPage(page => page.DisplayActionSheet(title, cancel, destructive, buttons ?? Array.Empty<string>()), cancelToken);
        }

        public virtual void ShowLoading(string message = null) => UserDialogs.SetLoading(true, message);

        public virtual void HideLoading() => UserDialogs.SetLoading(false, null);

        public virtual void Toast(string message) => UserDialogs.AddToast(message);

        static string OrDefault(string text, string fallback) => string.IsNullOrEmpty(text) ? fallback : text;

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
                    // Forms' platform services are not set (Forms.Init not called): no main thread to go to.
                    return false;
                }
            }
        }

        /// <summary>Runs <paramref name="show"/> against Application.Current.MainPage on the main
        /// thread and hands back its answer. No extra thread hops: off the main thread the answer
        /// is passed on synchronously by whoever completes the Forms dialog. A cancelled token
        /// ends the wait (the task is cancelled); the Forms dialog itself cannot be taken down.</summary>
        static Task<T> OnMainPage<T>(Func<Page, Task<T>> show, CancellationToken? cancelToken)
        {
            Task<T> shown;
            if (InvokeRequired)
            {
                var answer = new TaskCompletionSource<T>();
                Device.BeginInvokeOnMainThread(() =>
                {
                    try
                    {
                        show(CurrentPage()).ContinueWith(t =>
                        {
                            if (t.IsFaulted)
                                answer.TrySetException(t.Exception.InnerExceptions);
                            else if (t.IsCanceled)
                                answer.TrySetCanceled();
                            else
                                answer.TrySetResult(t.Result);
                        }, CancellationToken.None, TaskContinuationOptions.ExecuteSynchronously, TaskScheduler.Default);
                    }
                    catch (Exception ex)
                    {
                        answer.TrySetException(ex);
                    }
                });
                shown = answer.Task;
            }
            else
            {
                try
                {
                    shown = show(CurrentPage());
                }
                catch (Exception ex)
                {
                    shown = Task.FromException<T>(ex);
                }
            }

            var token = cancelToken ?? CancellationToken.None;
            return token.CanBeCanceled ? shown.WaitAsync(token) : shown;
        }

        static Page CurrentPage() =>
            Application.Current?.MainPage
            ?? throw new InvalidOperationException("UserDialogs: there is no Application.Current.MainPage to show the dialog on.");
    }
}
