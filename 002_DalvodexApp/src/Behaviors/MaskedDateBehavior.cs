using Xamarin.Forms;

namespace Dalvodex.App.Behaviors
{
    /// <summary>
    /// Formats an entry's digits to a mask as they are typed: each "X" takes a digit, any other
    /// character is written as it is (e.g. "XX/XX/XXXX" gives dd/mm/yyyy).
    /// </summary>
    public class MaskedDateBehavior : Behavior<Entry>
    {
        public string Mask { get; set; }

        protected override void OnAttachedTo(Entry entry)
        {
            entry.TextChanged += OnTextChanged;
            base.OnAttachedTo(entry);
        }

        protected override void OnDetachingFrom(Entry entry)
        {
            entry.TextChanged -= OnTextChanged;
            base.OnDetachingFrom(entry);
        }

        private void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            var entry = (Entry)sender;
            if (string.IsNullOrEmpty(Mask) || string.IsNullOrEmpty(e.NewTextValue))
                return;

            var digits = string.Concat(System.Linq.Enumerable.Where(e.NewTextValue, char.IsDigit));
            var text = string.Empty;
            var next = 0;
            foreach (var c in Mask)
            {
                if (next == digits.Length)
                    break;
                text += c == 'X' ? digits[next++] : c;
            }
            if (entry.Text != text)
                entry.Text = text;
        }
    }
}
