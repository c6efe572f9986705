// Stand-in for Acr.UserDialogs' IUserDialogs (the package is not served by the registry here):
// only the members Dalvodex's view models call, with parameter names that fit every call site
// (ShowLoading is called both positionally and as `ShowLoading(message: …)`).
using System.Threading;
using System.Threading.Tasks;

namespace Acr.UserDialogs
{
    public interface IUserDialogs
    {
        /// <summary>Shows an alert and returns at once (fire and forget).</summary>
        void Alert(string message, string title = null, string okText = null);

        /// <summary>Shows an alert; completes when it is dismissed. A cancelled token cancels the
        /// returned task (here, and in ConfirmAsync and ActionSheetAsync).</summary>
        Task AlertAsync(string message, string title = null, string okText = null, CancellationToken? cancelToken = null);

        /// <summary>Asks a yes/no question; true when the ok button is chosen.</summary>
        Task<bool> ConfirmAsync(string message, string title = null, string okText = null, string cancelText = null, CancellationToken? cancelToken = null);

        /// <summary>Offers a list of choices; answers the chosen button's text (the cancel or
        /// destructive text when one of those is chosen).</summary>
        Task<string> ActionSheetAsync(string title, string cancel, string destructive, CancellationToken? cancelToken = null, params string[] buttons);

        /// <summary>Shows the busy indicator with an optional text.</summary>
        void ShowLoading(string message = null);

        /// <summary>Hides the busy indicator.</summary>
        void HideLoading();

        /// <summary>Shows a short, self-dismissing message.</summary>
        void Toast(string message);
    }
}
