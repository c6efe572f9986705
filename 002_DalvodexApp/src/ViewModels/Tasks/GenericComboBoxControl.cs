using System.Collections.Generic;

namespace Dalvodex.App.ViewModels.Tasks
{
    /// <summary>
    /// Combo box model that names which properties of T supply the display text and the value, in
    /// the same way Initialize sets them with nameof.
    /// </summary>
    public class GenericComboBoxControl<T> where T : class
    {
        /// <summary>
        /// Gets or sets the value member.
        /// </summary>
        /// <value>
        /// The value member.
        /// </value>
        public string ValueMember { get; set; }
        /// <summary>
        /// Gets or sets the display member.
        /// </summary>
        /// <value>
        /// The display member.
        /// </value>
        public string DisplayMember { get; set; }
        /// <summary>
        /// Gets or sets the text.
        /// </summary>
        /// <value>
        /// The text.
        /// </value>
        public string Text { get; set; }
        /// <summary>
        /// Gets or sets the data source.
        /// </summary>
        /// <value>
        /// The data source.
        /// </value>
        public List<T> DataSource { get; set; }
        /// <summary>
        /// Gets or sets the selected value.
        /// </summary>
        /// <value>
        /// The selected value.
        /// </value>
        public decimal SelectedValue { get; set; } = 1;
    }
}
