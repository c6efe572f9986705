// The stand-in phone: starts the app's MainLauncher activity on a main thread of its own (as Android
// does), carries out typed commands as a user's touches and keys (through the same Forms entry points
// a renderer uses), waits until the app is idle and reads the screen. Alerts, action sheets and
// prompts are taken from Forms' page-dialog messages, as a platform does, and answered by command.
// One phone runs at a time in a process: Start waits for the previous one to Quit.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Application = Xamarin.Forms.Application;

namespace StandIn.Device
{
    /// <summary>A command that can't be carried out on the current screen.</summary>
    public sealed class PhoneException : Exception
    {
        public PhoneException(string message) : base(message) { }
    }

    public sealed class Phone : IDisposable
    {
        static readonly SemaphoreSlim oneAtATime = new(1, 1);

        /// <summary>How long nothing may happen before the app counts as idle, and the longest wait.</summary>
        public static TimeSpan Quiet { get; set; } = TimeSpan.FromMilliseconds(100);
        public static TimeSpan Cap { get; set; } = TimeSpan.FromSeconds(10);

        readonly MainThread main;
        readonly List<Exception> errors = new();
        readonly List<Dialog> dialogs = new();
        readonly List<string> toasts = new();
        int shownErrors;
        bool quit;

        /// <summary>Unhandled exceptions of the app's code (a phone would have crashed), oldest first.</summary>
        public IReadOnlyList<Exception> Errors { get { lock (errors) return errors.ToList(); } }

        /// <summary>False when the last wait for idle hit the cap.</summary>
        public bool WasIdle { get; private set; }

        /// <summary>Starts the app: creates its activity marked [Activity(MainLauncher = true)] and runs
        /// it as Android does, then waits until the app is idle.</summary>
        public static Phone Start(TargetIdiom idiom = TargetIdiom.Phone, string appAssembly = "Dalvodex.App.Droid")
        {
            if (!oneAtATime.Wait(TimeSpan.FromMinutes(2)))
                throw new TimeoutException("another phone is still running (Quit it first)");
            try { return new Phone(idiom, appAssembly); }
            catch { oneAtATime.Release(); throw; }
        }

        Phone(TargetIdiom idiom, string appAssembly)
        {
            var launcher = Assembly.Load(appAssembly).GetTypes()
                .SingleOrDefault(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true)
                ?? throw new InvalidOperationException($"{appAssembly} has no activity marked MainLauncher");
            HttpWatch.EnsureStarted();
            ClearMessagingCenter();
            Acr.UserDialogs.UserDialogs.ToastShown += OnToast;
            main = new MainThread(e => { lock (errors) errors.Add(e); });
            try
            {
                main.Invoke(() =>
                {
                    MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (_, a) => dialogs.Add(Dialog.Alert(a)));
                    MessagingCenter.Subscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName, (_, a) => dialogs.Add(Dialog.Sheet(a)));
                    MessagingCenter.Subscribe<Page, PromptArguments>(this, Page.PromptSignalName, (_, a) => dialogs.Add(Dialog.Prompt(a)));
                    Forms.Idiom = idiom;
                    return new Instrumentation().StartActivitySync(new Intent(Android.App.Application.Context, launcher));
                });
            }
            catch
            {
                Shutdown();
                throw;
            }
            Settle();
        }

        /// <summary>Carries out the commands (one a line) and returns the screen after the last one.
        /// Throws PhoneException when a command can't be carried out on the screen it finds.</summary>
        public string Run(string commands)
        {
            foreach (var line in commands.Split('\n').Select(l => l.Trim()).Where(l => l.Length > 0 && !l.StartsWith('#')))
                Do(line);
            return Screen;
        }

        /// <summary>The screen as it is now.</summary>
        public string Screen => quit ? "== (the phone is off) ==\n" : main.Invoke(Render);

        /// <summary>Runs f on the app's main thread (to look at the app's state from a test).</summary>
        public T OnMainThread<T>(Func<T> f) => main.Invoke(f);

        public void Quit()
        {
            if (quit)
                return;
            try { main.Invoke(() => { Application.ClearCurrent(); return 0; }); }
            finally
            {
                Shutdown();
                oneAtATime.Release();
            }
        }

        public void Dispose() => Quit();

        void Shutdown()
        {
            quit = true;
            Acr.UserDialogs.UserDialogs.ToastShown -= OnToast;
            main.Quit();
            ClearMessagingCenter();
        }

        /// <summary>Drops every MessagingCenter subscription, so none of a previous app's (some are held
        /// by string literals, which never die) reaches this one. MessagingCenter has no public way to
        /// do it: its internal ClearSubscribers is called.</summary>
        static void ClearMessagingCenter()
            => typeof(MessagingCenter).GetMethod("ClearSubscribers", BindingFlags.NonPublic | BindingFlags.Static)?.Invoke(null, null);

        void OnToast(object sender, string text)
        {
            lock (toasts)
                toasts.Add(text);
        }

        void Settle() => WasIdle = main.WaitIdle(Quiet, Cap, () => dialogs.Count > 0);

        void Do(string line)
        {
            if (quit)
                throw new PhoneException("the phone is off");
            var space = line.IndexOf(' ');
            var verb = (space < 0 ? line : line[..space]).ToLowerInvariant();
            var arg = space < 0 ? "" : line[(space + 1)..].Trim();
            if (verb == "quit")
            {
                Quit();
                return;
            }
            if (verb == "show")
            {
                Settle();
                return;
            }
            Task navigation = null;
            main.Invoke(() =>
            {
                if (Closed && verb != "answer")
                    throw new PhoneException("the app is closed");
                if (dialogs.Count > 0 && verb is not ("answer" or "back"))
                    throw new PhoneException("a dialog is open: answer it (or back) first");
                try
                {
                    switch (verb)
                    {
                        case "tap": Tap(arg); break;
                        case "type": Type(arg, enter: false); break;
                        case "enter": Type(arg, enter: true); break;
                        case "pick": Pick(arg); break;
                        case "date": Date(arg); break;
                        case "toggle": Toggle(arg); break;
                        case "choose": Choose(Find(Read().Nodes.Where(n => n.Kind == "row"), arg, "list row")); break;
                        case "back": Back(); break;
                        case "refresh": Refresh(); break;
                        case "answer": Answer(arg); break;
                        case "go": navigation = (Shell.Current ?? throw new PhoneException("the app has no Shell")).GoToAsync(arg); break;
                        default: throw new PhoneException($"unknown command \"{verb}\" (see the README, \"Device commands\")");
                    }
                }
                catch (Exception e) when (e is not PhoneException)
                {
                    lock (errors) errors.Add(e);
                }
                return 0;
            });
            Settle();
            if (navigation?.IsFaulted == true)
                throw new PhoneException($"go {arg}: {navigation.Exception.GetBaseException().Message}");
        }

        static bool Closed => Instrumentation.Resumed?.IsFinishing == true;

        static Screen Read() => StandIn.Device.Screen.Read();

        void Tap(string name)
        {
            var nodes = Read().Nodes.Where(n => n.Kind is "button" or "label" or "toolbar" or "menu" or "tab").ToList();
            // "#N" is the Nth button on the screen, "toolbar#N" the Nth toolbar item (for those without a text of their own).
            var kind = name.StartsWith("toolbar#") ? "toolbar" : "button";
            var number = kind == "toolbar" ? name[7..] : name;
            var node = number.StartsWith('#') && int.TryParse(number[1..], out var nth)
                ? nodes.Where(n => n.Kind == kind).ElementAtOrDefault(nth - 1) ?? throw new PhoneException($"there is no {kind} {name}")
                : nodes.FirstOrDefault(n => n.Keys.Any(k => k?.Trim() == name.Trim())) ?? Find(nodes, name, "button, label or item");
            switch (node.Element)
            {
                // A disabled button or item on a real phone takes the touch silently and nothing
                // happens. Here the tap throws PhoneException instead, so the command fails.
                case VisualElement { IsEnabled: false }:
                    throw new PhoneException($"\"{name}\" is disabled");
                case Button button:
                    ((IButtonController)button).SendClicked();
                    return;
                case ImageButton button:
                    ((IButtonController)button).SendClicked();
                    return;
                case MenuItem item when node.Kind == "toolbar":
                    if (!item.IsEnabled)
                        throw new PhoneException($"\"{name}\" is disabled");
                    ((IMenuItemController)item).Activate();
                    return;
                case Page tab when node.Kind == "tab":
                    ((TabbedPage)tab.Parent).CurrentPage = tab;
                    return;
            }
            if (node.Kind == "menu")
            {
                ((IShellController)Shell.Current).OnFlyoutItemSelected(node.Element);
                return;
            }
            // A label: the nearest tap gesture on it (or its spans) or around it, else its list row.
            var rowView = node.Row?.RowView;
            for (Element e = node.Element; e != null && e is not Page; e = e.Parent)
            {
                if (e is View view && Tapped(view, e is Label label ? label.FormattedText?.Spans : null))
                    return;
                if (node.Row != null && (e == rowView || e == node.Row.Element))
                {
                    Choose(node.Row);
                    return;
                }
            }
            throw new PhoneException($"nothing happens on a tap on \"{name}\" (no tap gesture, button or list row)");
        }

        /// <summary>Pulls the screen's list down: its RefreshView refreshes (or a ListView with pull-to-refresh).</summary>
        static void Refresh()
        {
            var main = Application.Current.MainPage;
            var page = main.Navigation.ModalStack.LastOrDefault() ?? (main is Shell shell ? shell.CurrentPage : main);
            static IEnumerable<Element> Tree(Element e) => new[] { e }.Concat(((IElementController)e).LogicalChildren.SelectMany(Tree));
            switch (Tree(page).FirstOrDefault(e => e is RefreshView { IsVisible: true } or ListView { IsPullToRefreshEnabled: true, IsVisible: true }))
            {
                case RefreshView view: view.IsRefreshing = true; break;
                case ListView list: list.BeginRefresh(); break;
                default: throw new PhoneException("there is nothing to pull to refresh on this screen");
            }
        }

        /// <summary>Fires the view's first tap gesture (a span's first); false if it has none.</summary>
        static bool Tapped(View view, IEnumerable<Span> spans)
        {
            var tap = (spans ?? Enumerable.Empty<Span>()).SelectMany(s => s.GestureRecognizers).Concat(view.GestureRecognizers)
                .OfType<TapGestureRecognizer>().FirstOrDefault();
            if (tap == null)
                return false;
            // A disabled view on a phone fires none of its tap gestures and gives no sign of it.
            // Here the tap throws instead.
            if (!view.IsEnabled)
                throw new PhoneException("it is disabled");
            tap.SendTapped(view);
            return true;
        }

        void Choose(Node row)
        {
            switch (row.Element)
            {
                case ListView list:
                    list.NotifyRowTapped(row.Index, row.Cell);
                    return;
                case SelectableItemsView items when !HasTap(row.RowView) && items.SelectionMode != SelectionMode.None:
                    if (items.SelectionMode == SelectionMode.Single)
                        items.SelectedItem = row.Item;
                    else if (!items.SelectedItems.Remove(row.Item))
                        items.SelectedItems.Add(row.Item);
                    return;
            }
            if (!TapFirst(row.RowView))
                throw new PhoneException($"row {row.Number} has nothing to tap");
        }

        static bool HasTap(Element element) => element is View view && view.GestureRecognizers.OfType<TapGestureRecognizer>().Any()
            || element is ILayoutController layout && layout.Children.Any(HasTap);

        /// <summary>Fires the first tap gesture in the row's view or inside it (depth first).</summary>
        static bool TapFirst(Element element) => element is View { IsVisible: true } view
            && (Tapped(view, null) || element is ILayoutController layout && layout.Children.Any(TapFirst));

        void Type(string arg, bool enter)
        {
            var (name, value) = Split(arg, required: !enter);
            var node = Find(Read().Nodes.Where(n => n.Kind is "entry" or "editor" or "search"), name, "entry");
            var input = (InputView)node.Element;
            if (value != null)
            {
                if (!input.IsEnabled || input.IsReadOnly)
                    throw new PhoneException($"entry \"{name}\" is {(input.IsEnabled ? "read-only" : "disabled")}");
                if (value.Length > input.MaxLength)
                    value = value[..input.MaxLength];
                var property = input switch { Editor => Editor.TextProperty, SearchBar => SearchBar.TextProperty, _ => Entry.TextProperty };
                ((IElementController)input).SetValueFromRenderer(property, value);
            }
            if (enter)
            {
                switch (input)
                {
                    case Entry entry: ((IEntryController)entry).SendCompleted(); break;
                    case SearchBar search: ((ISearchBarController)search).OnSearchButtonPressed(); break;
                    case Editor editor: editor.SendCompleted(); break;
                }
            }
        }

        void Pick(string arg)
        {
            var (name, value) = Split(arg, required: true);
            var picker = (Picker)Find(Read().Nodes.Where(n => n.Kind == "picker"), name, "picker").Element;
            if (!picker.IsEnabled)
                throw new PhoneException($"picker \"{name}\" is disabled");
            var items = picker.Items.Select(Norm).ToList();
            var index = items.IndexOf(Norm(value));
            if (index < 0)
                index = items.FindIndex(i => i.Contains(Norm(value)));
            if (index < 0 && int.TryParse(value, out var number) && number >= 1 && number <= items.Count)
                index = number - 1;
            if (index < 0)
                throw new PhoneException($"picker \"{name}\" has no item \"{value}\" (items: {string.Join(", ", picker.Items)})");
            ((IElementController)picker).SetValueFromRenderer(Picker.SelectedIndexProperty, index);
        }

        void Date(string arg)
        {
            var (name, value) = Split(arg, required: true);
            var picker = (DatePicker)Find(Read().Nodes.Where(n => n.Kind == "date"), name, "date picker").Element;
            if (!picker.IsEnabled)
                throw new PhoneException($"date picker \"{name}\" is disabled");
            if (!DateTime.TryParseExact(value, new[] { "yyyy-MM-dd", "dd/MM/yyyy", "d/M/yyyy" }, CultureInfo.InvariantCulture, DateTimeStyles.None, out var date))
                throw new PhoneException($"\"{value}\" is not a date (yyyy-MM-dd)");
            // On a phone, the date picker's dialog offers only dates between MinimumDate and
            // MaximumDate, so a date outside that range can't be picked at all. Here such a date
            // is refused with PhoneException rather than being set.
            if (date < picker.MinimumDate.Date || date > picker.MaximumDate.Date)
                throw new PhoneException($"{value} is outside {picker.MinimumDate:yyyy-MM-dd}..{picker.MaximumDate:yyyy-MM-dd}");
            ((IElementController)picker).SetValueFromRenderer(DatePicker.DateProperty, date);
        }

        void Toggle(string name)
        {
            var element = Find(Read().Nodes.Where(n => n.Kind is "switch" or "check"), name, "switch or check box").Element;
            if (!((VisualElement)element).IsEnabled)
                throw new PhoneException($"\"{name}\" is disabled");
            if (element is Switch toggle)
                ((IElementController)toggle).SetValueFromRenderer(Switch.IsToggledProperty, !toggle.IsToggled);
            else if (element is CheckBox check)
                ((IElementController)check).SetValueFromRenderer(CheckBox.IsCheckedProperty, !check.IsChecked);
        }

        void Back()
        {
            if (dialogs.Count > 0)
                Close(dialogs[0].Cancel);
            else
                (Instrumentation.Resumed ?? throw new PhoneException("no activity")).OnBackPressed();
        }

        void Answer(string answer)
        {
            var dialog = dialogs.FirstOrDefault() ?? throw new PhoneException("no dialog is open");
            var (button, text) = answer.Contains('=') ? Split(answer, required: false) : (answer, null);
            var chosen = dialog.Buttons.FirstOrDefault(b => Norm(b) == Norm(button));
            if (button.Length == 0 && dialog.Buttons.Length == 1)
                chosen = dialog.Buttons[0];
            if (dialog.Kind == "prompt" && chosen == null)
                (chosen, text) = (dialog.Buttons[0], answer);  // the text typed, then the accept button
            if (chosen == null)
                throw new PhoneException($"the dialog has no button \"{answer}\" (buttons: {string.Join(", ", dialog.Buttons)})");
            Close(() => dialog.Answer(chosen, text));
        }

        void Close(Action answer)
        {
            dialogs.RemoveAt(0);
            answer();
        }

        static (string Name, string Value) Split(string arg, bool required)
        {
            var eq = arg.IndexOf('=');
            if (eq < 0 && required)
                throw new PhoneException($"expected NAME=VALUE, got \"{arg}\"");
            return eq < 0 ? (arg, null) : (arg[..eq].Trim(), arg[(eq + 1)..].Trim());
        }

        /// <summary>The first node a command's name points at: exact name first, then one that starts
        /// with it, then one that contains it (case, accents and a trailing ':' or '*' ignored).</summary>
        static Node Find(IEnumerable<Node> nodes, string name, string what)
        {
            var list = nodes.ToList();
            var want = Norm(name);
            if (want.Length == 0)
                throw new PhoneException($"which {what}?");
            return list.FirstOrDefault(n => n.Keys.Any(k => Norm(k) == want))
                ?? list.FirstOrDefault(n => n.Keys.Any(k => Norm(k).StartsWith(want)))
                ?? list.FirstOrDefault(n => n.Keys.Any(k => Norm(k).Contains(want)))
                ?? throw new PhoneException($"no {what} \"{name}\" on the screen"
                    + (list.Count > 0 ? $" (there are: {string.Join(", ", list.Select(n => n.Keys.FirstOrDefault()))})" : ""));
        }

        static string Norm(string text)
        {
            var plain = new string((text ?? "").Normalize(NormalizationForm.FormD).Where(c => CharUnicodeInfo.GetUnicodeCategory(c) != UnicodeCategory.NonSpacingMark).ToArray());
            return string.Join(" ", plain.ToLowerInvariant().Split(' ', StringSplitOptions.RemoveEmptyEntries)).TrimEnd(':', '*', ' ');
        }

        string Render()
        {
            var head = new List<string>();
            if (Closed)
                return "== (home screen: the app is closed) ==\n";
            if (!WasIdle)
                head.Add($"(still busy after {Cap.TotalSeconds:0} s)");
            lock (errors)
            {
                head.AddRange(errors.Skip(shownErrors).Select(e => $"!! app error: {e.GetType().Name}: {e.Message}"));
                shownErrors = errors.Count;
            }
            if (dialogs.Count > 0)
                head.Add(dialogs[0].Line);
            if (Acr.UserDialogs.UserDialogs.IsLoading)
                head.Add($"(loading: {Acr.UserDialogs.UserDialogs.LoadingText})");
            lock (toasts)
            {
                head.AddRange(toasts.Select(t => $"(toast: {t})"));
                toasts.Clear();
            }
            return Read().Text(head);
        }

        sealed class Dialog
        {
            public string Kind, Line;
            public string[] Buttons;
            public Action<string, string> Answer;  // (button, text)
            public Action Cancel;

            static string Head(string kind, string title, string message)
                => $"!! {kind}" + (string.IsNullOrEmpty(title) ? "" : $" \"{title}\"") + ": " + message;

            static string[] Present(params string[] buttons) => buttons.Where(b => !string.IsNullOrEmpty(b)).ToArray();

            public static Dialog Alert(AlertArguments a)
            {
                var buttons = Present(a.Accept, a.Cancel);
                return new Dialog
                {
                    Kind = "alert", Buttons = buttons,
                    Line = Head("alert", a.Title, a.Message) + "  " + string.Join(" ", buttons.Select(b => $"[{b}]")),
                    Answer = (button, _) => a.SetResult(button == a.Accept),
                    Cancel = () => a.SetResult(false),
                };
            }

            public static Dialog Sheet(ActionSheetArguments a)
            {
                var buttons = Present((a.Buttons ?? Enumerable.Empty<string>()).Append(a.Destruction).Append(a.Cancel).ToArray());
                return new Dialog
                {
                    Kind = "sheet", Buttons = buttons,
                    Line = Head("choose", a.Title, "") + string.Join(" ", buttons.Select(b => $"[{b}]")),
                    Answer = (button, _) => a.SetResult(button),
                    Cancel = () => a.SetResult(a.Cancel),
                };
            }

            public static Dialog Prompt(PromptArguments a)
            {
                var buttons = Present(a.Accept, a.Cancel);
                return new Dialog
                {
                    Kind = "prompt", Buttons = buttons,
                    Line = Head("prompt", a.Title, a.Message) + (string.IsNullOrEmpty(a.Placeholder) ? "" : $" ({a.Placeholder})")
                        + "  " + string.Join(" ", buttons.Select(b => $"[{b}]")),
                    Answer = (button, text) => a.SetResult(button == a.Cancel ? null : text ?? a.InitialValue ?? ""),
                    Cancel = () => a.SetResult(null),
                };
            }
        }
    }
}
