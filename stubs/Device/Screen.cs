// What the phone shows, read from the Forms elements of the current page: each visible element in
// layout order as a node with its text (labels, [buttons], entries, pickers, dates, switches,
// check boxes), the rows of ListView/CollectionView/BindableLayout built from their templates, the
// toolbar, the Shell flyout and the top modal page (popups are modal pages). Pickers and
// DatePickers get the renderer the app registered, as the Android platform gives them one.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace StandIn.Device
{
    sealed class Node
    {
        public string Kind;     // label, button, entry, editor, search, picker, date, switch, check, busy, row, toolbar, menu, tab
        public Element Element;
        public string Text;     // what it shows
        public string Name;     // what names an input (its label, placeholder), if anything
        public List<string> Keys = new(); // what a command may call it by
        public int Number;      // inputs: per kind; rows: across the screen
        public Node Row;        // the row this node is in
        public List<Node> Cells; // a row's nodes
        public View RowView;    // a row's view (null for a ListView cell)
        public object Item;     // a row's item
        public Cell Cell;       // a ListView row's cell
        public int Index;       // a row's index in its list

        public string Line => Kind switch
        {
            "label" or "busy" => Text,
            "button" or "toolbar" or "menu" or "tab" => $"[{Text}]",
            "row" => $"{Number}) " + string.Join(" | ", Cells.Select(c => c.Line)),
            _ => $"{Kind} #{Number}{(string.IsNullOrEmpty(Name) ? "" : " " + Name)}: {Text}",
        };
    }

    sealed class Screen
    {
        static readonly ConditionalWeakTable<ItemsView, List<(object Item, View View)>> rowViews = new();
        static readonly ConditionalWeakTable<VisualElement, IVisualElementRenderer> renderers = new();

        public readonly List<Node> Nodes = new();  // every node, rows' cells included, in layout order
        readonly List<Node> top = new();            // what is printed: nodes outside rows, and rows
        readonly Dictionary<string, int> counts = new();
        public string Title = "";
        public string Under;   // the page under a modal page

        public static Screen Read()
        {
            var screen = new Screen();
            var main = Application.Current?.MainPage;
            if (main == null)
                return screen;
            var modal = main.Navigation.ModalStack.LastOrDefault();
            var page = Visible(modal ?? main);
            if (modal != null)
                screen.Under = (main is Shell shellBelow ? Below(shellBelow) : Visible(main))?.Title ?? "";
            screen.Title = page.Title ?? "";
            if (main is Shell shell && modal == null)
                screen.Flyout(shell, page);
            if (page.Parent is TabbedPage tabs)
                foreach (var child in tabs.Children)
                    screen.Add(new Node { Kind = "tab", Element = child, Text = child.Title }, null);
            foreach (var item in page.ToolbarItems)
                screen.Add(new Node { Kind = "toolbar", Element = item, Text = item.Text }, null);
            if (page is ContentPage content)
                screen.Walk(content.Content, null);
            return screen;
        }

        /// <summary>A Shell's page under its modal pages (Shell.CurrentPage is the top modal page).</summary>
        static Page Below(Shell shell)
        {
            var section = shell.CurrentItem?.CurrentItem;
            var stack = section?.Stack;
            return stack?.Count > 1 ? stack[^1] : (section?.CurrentItem as IShellContentController)?.Page;
        }

        static Page Visible(Page page) => page switch
        {
            Shell s => s.CurrentPage is Page current ? Visible(current) : s,
            NavigationPage n => Visible(n.CurrentPage),
            TabbedPage t when t.CurrentPage != null => Visible(t.CurrentPage),
            FlyoutPage f => Visible(f.Detail),
            _ => page,
        };

        void Flyout(Shell shell, Page page)
        {
            var behavior = page.IsSet(Shell.FlyoutBehaviorProperty) ? Shell.GetFlyoutBehavior(page) : shell.FlyoutBehavior;
            if (behavior == FlyoutBehavior.Disabled)
                return;
            foreach (var element in ((IShellController)shell).GenerateFlyoutGrouping().SelectMany(g => g))
            {
                var text = element is MenuItem m ? m.Text : (element as BaseShellItem)?.Title;
                if (!string.IsNullOrEmpty(text))
                    Add(new Node { Kind = "menu", Element = element, Text = text }, null);
            }
        }

        public string Text(IEnumerable<string> head)
        {
            var text = new StringBuilder();
            text.AppendLine(Under == null ? $"== {Title} ==" : $"== {Title} == (over {Under})");
            foreach (var line in head)
                text.AppendLine(line);
            foreach (var group in top.Where(n => n.Kind is "menu" or "toolbar" or "tab").GroupBy(n => n.Kind))
                text.AppendLine($"{group.Key}: " + string.Join(" ", group.Select(n => n.Line)));
            foreach (var node in top.Where(n => n.Kind is not ("menu" or "toolbar" or "tab")))
                text.AppendLine((node.Kind == "row" ? "  " : "") + node.Line);
            return text.ToString();
        }

        void Add(Node node, Node row)
        {
            if (node.Kind is not ("label" or "button" or "busy" or "toolbar" or "menu" or "tab"))
                node.Number = counts[node.Kind] = counts.GetValueOrDefault(node.Kind) + 1;
            node.Row = row;
            if (node.Kind is "label" or "toolbar" or "menu" or "tab")
                node.Keys.Add(node.Text);
            else if (node.Kind != "button" && node.Kind != "busy")
                node.Keys.AddRange(new[] { "#" + node.Number, node.Number.ToString() });
            if (row != null && node.Kind is "label" or "button")
                row.Keys.Add(node.Keys[0]);
            Nodes.Add(node);
            (row?.Cells ?? top).Add(node);
        }

        Node StartRow(View view, object item, Element owner, Node row, int index, Cell cell = null)
        {
            if (row != null)  // a list inside a row: its items stay in the outer row
                return row;
            var node = new Node { Kind = "row", Element = owner, RowView = view, Item = item, Index = index, Cell = cell, Cells = new List<Node>() };
            Add(node, null);
            return node;
        }

        void Walk(Element element, Node row)
        {
            if (element == null || element is VisualElement { IsVisible: false })
                return;
            switch (element)
            {
                case Label label:
                    var text = LabelText(label);
                    if (text.Length > 0)
                        Add(new Node { Kind = "label", Element = label, Text = text + (label.IsEnabled ? "" : " (disabled)"), Keys = { text } }, row);
                    break;
                case Button button:
                    Add(new Node { Kind = "button", Element = button, Text = button.Text + (button.IsEnabled ? "" : " (disabled)"), Keys = { button.Text ?? "" } }, row);
                    break;
                case ImageButton button:
                    Add(new Node { Kind = "button", Element = button, Text = ImageText(button.Source) + (button.IsEnabled ? "" : " (disabled)"), Keys = { ImageText(button.Source) } }, row);
                    break;
                case InputView input:
                    var value = input is Entry { IsPassword: true } ? new string('*', input.Text?.Length ?? 0) : input.Text;
                    var kind = input switch { Editor => "editor", SearchBar => "search", _ => "entry" };
                    Input(new Node { Kind = kind, Element = input, Text = $"\"{value}\"" + State(input, input.IsReadOnly) }, input.Placeholder, row);
                    break;
                case Picker picker:
                    Render(picker);
                    var choices = picker.Items.Count > 0 ? "  (" + string.Join(" | ", picker.Items) + ")" : "  (no items)";
                    Input(new Node { Kind = "picker", Element = picker, Text = $"\"{(picker.SelectedIndex >= 0 && picker.SelectedIndex < picker.Items.Count ? picker.Items[picker.SelectedIndex] : "")}\"" + State(picker) + choices }, picker.Title, row);
                    break;
                case DatePicker date:
                    Render(date);
                    Input(new Node { Kind = "date", Element = date, Text = date.Date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) + State(date) }, null, row);
                    break;
                case Switch toggle:
                    Input(new Node { Kind = "switch", Element = toggle, Text = (toggle.IsToggled ? "on" : "off") + State(toggle) }, null, row);
                    break;
                case CheckBox check:
                    Input(new Node { Kind = "check", Element = check, Text = (check.IsChecked ? "[x]" : "[ ]") + State(check) }, null, row);
                    break;
                case ActivityIndicator { IsRunning: true } busy:
                    Add(new Node { Kind = "busy", Element = busy, Text = "(busy)" }, row);
                    break;
                case ListView list:
                    var cells = ((ITemplatedItemsView<Cell>)list).TemplatedItems;
                    for (var i = 0; i < cells.Count; i++)
                    {
                        var cell = cells[i];
                        var cellRow = StartRow(null, cell.BindingContext, list, row, i, cell);
                        if (cell is ViewCell viewCell)
                            Walk(viewCell.View, cellRow);
                        else if (cell is TextCell textCell)
                            Add(new Node { Kind = "label", Element = list, Text = string.Join(" ", new[] { textCell.Text, textCell.Detail }.Where(t => !string.IsNullOrEmpty(t))) }, cellRow);
                    }
                    break;
                case ItemsView items:
                    var views = RowViews(items);
                    if (views.Count == 0 && items.EmptyView is string empty)
                        Add(new Node { Kind = "label", Element = items, Text = empty }, row);
                    else if (views.Count == 0)
                        Walk(items.EmptyView as View, row);
                    for (var i = 0; i < views.Count; i++)
                        Walk(views[i].View, StartRow(views[i].View, views[i].Item, items, row, i));
                    break;
                case Layout layout:
                    var children = ((ILayoutController)layout).Children.AsEnumerable();
                    if (layout is Grid)
                        children = children.OrderBy(c => Grid.GetRow(c)).ThenBy(c => Grid.GetColumn(c));
                    var rows = BindableLayout.GetItemsSource(layout) is IEnumerable source && source.Cast<object>().Any();
                    var index = 0;
                    foreach (var child in children)
                        Walk(child, rows && child is View view ? StartRow(view, view.BindingContext, layout, row, index++) : row);
                    break;
            }
        }

        void Input(Node node, string placeholder, Node row)
        {
            // Its label: the label just before it; for a switch or check box, a label beside it.
            var before = (row?.Cells ?? top).LastOrDefault();
            var label = before?.Kind == "label" ? before.Text : null;
            if (node.Kind is "switch" or "check" && node.Element.Parent is Layout parent)
            {
                var siblings = ((ILayoutController)parent).Children.ToList();
                var i = siblings.IndexOf(node.Element);
                var beside = (i > 0 ? siblings[i - 1] : null) as Label ?? (i + 1 < siblings.Count ? siblings[i + 1] : null) as Label;
                label = beside != null ? LabelText(beside) : label;
            }
            node.Name = string.Join(" ", new[] { label, string.IsNullOrEmpty(placeholder) || placeholder == label ? null : $"({placeholder})" }.Where(s => s != null));
            node.Keys.AddRange(new[] { label, placeholder }.Where(k => !string.IsNullOrEmpty(k)));
            Add(node, row);
        }

        static string State(VisualElement element, bool readOnly = false) => !element.IsEnabled ? " (disabled)" : readOnly ? " (read-only)" : "";

        /// <summary>A label's text without icon-font glyphs; a glyph-only label that can be tapped shows as icon:hex.</summary>
        public static string LabelText(Label label)
        {
            var raw = label.FormattedText != null ? string.Concat(label.FormattedText.Spans.Select(s => s.Text)) : label.Text ?? "";
            var text = Strip(raw);
            if (text.Length == 0 && raw.Length > 0 && label.GestureRecognizers.Count > 0)
                return "icon:" + string.Join("", raw.Trim().Select(c => ((int)c).ToString("x4")));
            return text;
        }

        /// <summary>
        /// Drops every Unicode private-use character (U+E000 to U+F8FF) and turns line breaks into
        /// spaces, unlike a phone, which draws such characters with the label's icon font and keeps
        /// the text on separate lines.
        /// </summary>
        static string Strip(string text) => new string(text.Where(c => c < '\ue000' || c > '\uf8ff').ToArray()).Replace("\r", "").Replace("\n", " ").Trim();

        static string ImageText(ImageSource source) => source switch
        {
            FileImageSource file => "image:" + file.File,
            FontImageSource font => "icon:" + string.Join("", (font.Glyph ?? "").Select(c => ((int)c).ToString("x4"))),
            _ => "image",
        };

        /// <summary>The row views of a CollectionView or CarouselView, built from its (selected) item
        /// template with the item as binding context, and kept while the item stays.</summary>
        static List<(object Item, View View)> RowViews(ItemsView items)
        {
            var old = rowViews.GetOrCreateValue(items);
            var now = new List<(object, View)>();
            // Builds or keeps a view for every item in ItemsSource at once, unlike the Android
            // CollectionView, which creates views only for the items scrolled into sight and
            // reuses them as the list scrolls.
            foreach (var item in items.ItemsSource?.Cast<object>() ?? Enumerable.Empty<object>())
            {
                var kept = old.FindIndex(r => Equals(r.Item, item));
                if (kept >= 0)
                {
                    now.Add(old[kept]);
                    old.RemoveAt(kept);
                    continue;
                }
                var template = items.ItemTemplate is DataTemplateSelector selector ? selector.SelectTemplate(item, items) : items.ItemTemplate;
                var view = template?.CreateContent() as View ?? new Label { Text = item?.ToString() };
                view.BindingContext = item;
                items.AddLogicalChild(view);
                now.Add((item, view));
            }
            foreach (var (_, view) in old)
                items.RemoveLogicalChild(view);
            old.Clear();
            old.AddRange(now);
            return now;
        }

        static void Render(VisualElement element)
        {
            if (!renderers.TryGetValue(element, out _))
                renderers.AddOrUpdate(element, Platform.CreateRendererWithContext(element, Forms.Context));
        }
    }
}
