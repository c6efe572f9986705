// Stand-in for Acr.UserDialogs' UserDialogs entry point (the package is not served by the
// registry here). Dialogs go through Xamarin.Forms' own page alerts (DisplayAlert,
// DisplayActionSheet) on Application.Current.MainPage, so whatever shows and answers Forms
// alerts (the console device) shows and answers these too. The busy indicator and toasts have
// no Forms counterpart: they are kept as static state with change events for the device to show.
// Nothing here writes to the console.
using System;
using System.Collections.Generic;

namespace Acr.UserDialogs
{
    public static class UserDialogs
    {
        static readonly object gate = new object();
        static IUserDialogs instance;
        static string loadingText;
        static bool isLoading;
        static string lastToast;

        /// <summary>The dialogs every caller shares. Available before Init.</summary>
        public static IUserDialogs Instance
        {
            get
            {
                lock (gate)
                    return instance ??= new UserDialogsImpl();
            }
            set
            {
                lock (gate)
                    instance = value;
            }
        }

        /// <summary>What the Android head handed to Init (its Activity or Application), if any.</summary>
        public static object Context { get; private set; }

        /// <summary>Called from the Android head's OnCreate with the Activity (or Application).
        /// Nothing Android-specific is needed here: it only records the argument.</summary>
        public static void Init(object activityOrApplication)
        {
            Context = activityOrApplication;
        }

        /// <summary>Init with a factory of the current top Activity.</summary>
        public static void Init(Func<object> topActivityFactory)
        {
            Context = topActivityFactory;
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

        /// <summary>Raised after ShowLoading or HideLoading changed IsLoading or LoadingText.</summary>
        public static event EventHandler LoadingChanged;

        /// <summary>The text of the most recent toast (null before the first).</summary>
        public static string LastToast
        {
            get { lock (gate) return lastToast; }
        }

        /// <summary>Every toast shown since start, oldest first.</summary>
        public static IReadOnlyList<string> Toasts
        {
            get { lock (gate) return toasts.ToArray(); }
        }

        static readonly List<string> toasts = new List<string>();

        /// <summary>Raised with the text of each toast as it is shown.</summary>
        public static event EventHandler<string> ToastShown;

        internal static void SetLoading(bool show, string text)
        {
            bool changed;
            lock (gate)
            {
                var newText = show ? (text ?? string.Empty) : null;
                changed = isLoading != show || loadingText != newText;
                isLoading = show;
                loadingText = newText;
            }
            if (changed)
                LoadingChanged?.Invoke(null, EventArgs.Empty);
        }

        internal static void AddToast(string text)
        {
            text ??= string.Empty;
            lock (gate)
            {
                lastToast = text;
                toasts.Add(text);
            }
            ToastShown?.Invoke(null, text);
        }
    }
}
