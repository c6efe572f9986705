using Dalvodex.Api.Entity.Common.Models.Entities.Tasks;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Dalvodex.App.Views.Templates
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class QueryLocationTemplate : ContentView
    {
        /// <summary>
        /// Defaults to false, which hides the select area.
        /// </summary>
        public static readonly BindableProperty SelectItemsProperty =
BindableProperty.Create(
"SelectItems",
typeof(bool),
typeof(QueryLocationTemplate),
false,
BindingMode.TwoWay,
propertyChanged: null);

        /// <summary>
        /// Tarea: Bindable property que consulta sí existen o no ítems para selccionar
        /// </summary>
        public bool SelectItems
        {
            get => (bool)GetValue(SelectItemsProperty);
            set
            {
                // Skips SetValue and the extra change notification when the value is unchanged.
                if (SelectItems == value)
                    return;

                SetValue(SelectItemsProperty, value);
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Tarea: Inicializar componentes
        /// </summary>
        public QueryLocationTemplate()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Tarea: Método que se ejecuta cuando se oprime el frame del query location
        /// </summary>
        /// <param name="sender">Objeto que lanza eventop</param>
        /// <param name="e">Evento</param>
        private void CheckItemCommand_tapped(object sender, EventArgs e)
        {
            // The tap recognizer's CommandParameter binds to this card's BindingContext, so the
            // payload is the QueryLocation shown here; any other context type yields null and null
            // is still sent.
            QueryLocation queryLocation = ((TappedEventArgs)e).Parameter as QueryLocation;
            // Subscribers must use the same sender type string and message name
            // "QuerySelectedItemReference"; a mismatch in either drops the message silently.
            MessagingCenter.Send<string, QueryLocation>("QuerySelectedItemReference", "QuerySelectedItemReference", queryLocation);
        }
    }
}
