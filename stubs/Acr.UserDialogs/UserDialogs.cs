// Stand-in for Acr.UserDialogs' UserDialogs entry point (the package is not served by the
// registry here). Dialogs go through Xamarin.Forms' own page alerts (DisplayAlert,
// DisplayActionSheet) on Application.Current.MainPage, so whatever shows and answers Forms
// alerts (the console device) shows and answers these too. The busy indicator and toasts have
// no Forms counterpart: they are kept as static state and an event for the device to show.
// Nothing here writes to the console.
using System;

namespace Acr.UserDialogs
{
    public static class UserDialogs
    {
        static readonly object gate = new object();
        static IUserDialogs instance;
        static string loadingText;
        static bool isLoading;

        /// <summary>The dialogs every caller shares. Available before Init.</summary>
        public static IUserDialogs Instance
        {
            get
            {
                lock (gate)
                    return instance ??= new UserDialogsImpl();
            }
        }

        /// <summary>Called from the Android head's OnCreate with the Activity. Nothing
        /// Android-specific is needed here.</summary>
        public static void Init(object activityOrApplication)
        {
        }

        /// <summary>True while ShowLoading is in effect (until HideLoading).</summary>
        public static bool IsLoading
        {
            get { lock (gate) return isLoading; }
        }

        /// <summary>The busy indicator's text while it is shown ("" when shown without one),
        /// null when it is hidden.</summary>
        public static string LoadingText
        {
            get { lock (gate) return loadingText; }
        }

        /// <summary>Raised with the text of each toast as it is shown.</summary>
        public static event EventHandler<string> ToastShown;

        internal static void SetLoading(bool show, string text)
        {
            lock (gate)
            {
                isLoading = show;
                loadingText = show ? (text ?? string.Empty) : null;
            }
        }

        internal static void AddToast(string text) => ToastShown?.Invoke(null, text ?? string.Empty);
    }
}
