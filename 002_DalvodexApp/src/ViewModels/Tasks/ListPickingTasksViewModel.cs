/*
 * A bindable view model holds a visibility flag and a collection of QueryLocation entries, and
 * both setters raise OnPropertyChanged only when the value actually changes. The constructor
 * starts with an empty collection. DatosQuemados then sets the flag to true and swaps in a new
 * collection of three fixed entries.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Dalvodex.Api.Entity.Common.Models.Entities.Tasks;

namespace Dalvodex.App.ViewModels.Tasks
{
    public class ListPickingTasksViewModel : BaseViewModel
    {
        private bool _isQuerysVisible;
        private ObservableCollection<QueryLocation> _queryLocations;

        public bool IsQuerysVisible
        {
            get => _isQuerysVisible;
            set
            {
                // Returning early on an equal value keeps bound views from getting a change
                // notification when nothing changed.
                if (_isQuerysVisible == value) return;
                _isQuerysVisible = value;
                OnPropertyChanged(nameof(IsQuerysVisible));
            }
        }

        public ObservableCollection<QueryLocation> QueryLocations 
        {
            get => _queryLocations;
            set
            {
                // ObservableCollection does not override Equals, so this is a reference check:
                // only reassigning the same instance is skipped, while a new collection with
                // identical items still raises the notification.
                if (Equals(QueryLocations, value)) return;
                _queryLocations = value;
                OnPropertyChanged(nameof(QueryLocations));
            }
        }

        public ListPickingTasksViewModel()
        {
            // This empty collection is replaced at once by the one DatosQuemados builds, so
            // QueryLocations is non-null even before that call.
            QueryLocations = new ObservableCollection<QueryLocation>();
            DatosQuemados();
        }

        private void InitMessaginCenter()
        {
            
        }

        public void DatosQuemados()
        {
           
            IsQuerysVisible = true;
            List<QueryLocation> ListaDatosQuemados = new List<QueryLocation>()
            {
                new QueryLocation()
                {
                    Id = 1,
                    Descripcion = "Test Desc",
                    Caducidad = "Caduc",
                    Dias = 12,
                    Embalaje = 1321,
                    Empaque = 123,
                    Estado = "Positivo",
                    Lote = "CAEEW123",
                    Lpn = "123",
                    Reserva = 333,
                    Serial = "1211112312",
                    Sku = "1234123412",
                    Sku2 = "124124214123",
                    Unidades = 12
                },
                new QueryLocation()
                {
                    Id = 2,
                    Descripcion = "Desc",
                    Caducidad = "Caduc",
                    Dias = 12,
                    Embalaje = 1321,
                    Empaque = 123,
                    Estado = "123",
                    Lote = "123",
                    Lpn = "123",
                    Reserva = 333,
                    Serial = "1211112312",
                    Sku = "1234123412",
                    Sku2 = "124124214123",
                    Unidades = 12
                },
                new QueryLocation()
                {
                    Id = 3,
                    Descripcion = "Desc",
                    Caducidad = "Caduc",
                    Dias = 12,
                    Embalaje = 1321,
                    Empaque = 123,
                    Estado = "123",
                    Lote = "123",
                    Lpn = "123",
                    Reserva = 333,
                    Serial = "1211112312",
                    Sku = "1234123412",
                    Sku2 = "124124214123",
                    Unidades = 12
                }
            };
            // The whole collection is replaced rather than filled item by item, so bound views
            // hear one PropertyChanged for QueryLocations and rebind; the entries are copied from
            // the list into the new collection.
            QueryLocations = new ObservableCollection<QueryLocation>(ListaDatosQuemados);
        }
    }
}
