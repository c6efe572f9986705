// Stand-in for Rg.Plugins.Popup's Android entry points (the package is not served by the
// registry here): Init for MainActivity.OnCreate and SendBackPressed for
// MainActivity.OnBackPressed. No Android types exist here, so the arguments are plain objects.
using System;
using System.Linq;
using Rg.Plugins.Popup.Services;

namespace Rg.Plugins.Popup
{
    public static class Popup
    {
        /// <summary>What the Android head handed to Init (its Activity), if any.</summary>
        public static object Context { get; private set; }

        public static bool IsInitialized { get; private set; }

        public static void Init(object context, object bundle = null)
        {
            Context = context;
            IsInitialized = true;
        }

        /// <summary>The back button: when a popup is open it goes to the top popup, which is
        /// closed unless its OnBackButtonPressed handles it, and the answer is true. With no popup
        /// open, <paramref name="backPressedHandler"/> (the activity's own back handling) runs and
        /// the answer is false.</summary>
        public static bool SendBackPressed(Action backPressedHandler = null)
        {
            var top = PopupNavigation.Instance.PopupStack.LastOrDefault();
            if (top == null)
            {
                backPressedHandler?.Invoke();
                return false;
            }
            if (!top.SendBackButtonPressed())
                _ = PopupNavigation.Instance.RemovePageAsync(top);
            return true;
        }
    }
}
