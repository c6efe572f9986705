/*
 * Lists the inbound order lines stored in GlobalSetting and narrows them by a search text. The
 * constructor copies the global list twice: into InboundOrderlinesListAux, the unfiltered master,
 * and into InboundOrderlinesList, the bound collection. Each change of SearchTask rebuilds the
 * bound collection from the master and sets AllSku to the number of lines shown.
 */
using Dalvodex.Api.Entity.Common.Models.Entities.Security.Tasks;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Dalvodex.App.ViewModels.Tasks
{
    public class TaskSkuViewModel : BaseViewModel
    {

        private ObservableCollection<VibInboundOrderlinesVo1> _inboundOrderlinesList;
        public ObservableCollection<VibInboundOrderlinesVo1> InboundOrderlinesList
        {
            get => _inboundOrderlinesList;
            set
            {
                // Equals compares the collections by reference, so assigning a new collection
                // always raises the change, even with the same items.
                if (Equals(InboundOrderlinesList, value))
                {
                    return;
                }

                _inboundOrderlinesList = value;
                OnPropertyChanged(nameof(InboundOrderlinesList));
            }
        }

        private List<VibInboundOrderlinesVo1> _inboundOrderlinesListAux;
        public List<VibInboundOrderlinesVo1> InboundOrderlinesListAux
        {
            get => _inboundOrderlinesListAux;
            set
            {
                if (Equals(InboundOrderlinesListAux, value))
                {
                    return;
                }

                _inboundOrderlinesListAux = value;
                OnPropertyChanged(nameof(InboundOrderlinesListAux));
            }
        }

        #region Caracteristicas  
        private string _searchTask;
             
        public string SearchTask
        {
            get { return _searchTask; }
            set
            {
                if (_searchTask != value)
                {
                    _searchTask = value;
                    OnPropertyChanged("SearchTask");
                    // Filtering runs only when the text actually changes.
                    SelectSearch();
                }
            }
        }

        private int allSkus;
        public int AllSku
        {
            get => allSkus;
            set
            {
                if (allSkus == value)
                {
                    return;
                }

                allSkus = value;
                OnPropertyChanged(nameof(AllSku));
            }
        }
        #endregion 

        public TaskSkuViewModel()
        {
            // With no global list both collections stay null and AllSku stays 0; SelectSearch then
            // returns at once.
            if (GlobalSetting.GetInstance().InboundOrderlinesList != null)
            {
                InboundOrderlinesList = new
                    ObservableCollection<VibInboundOrderlinesVo1>(
                        GlobalSetting.GetInstance()
                        .InboundOrderlinesList);

                InboundOrderlinesListAux = new
                    List<VibInboundOrderlinesVo1>(
                        GlobalSetting.GetInstance()
                        .InboundOrderlinesList);
                AllSku = InboundOrderlinesListAux.Count();
            }
        }

        /// <summary>
        /// Método que se utiliza buscar el sku entre la lista de ordenes de tarea.
        /// </summary>
        void SelectSearch()
        {
            if (InboundOrderlinesListAux == null)
            {
                return;
            }

            // string.Contains is ordinal and case-sensitive: "ab" does not match a SKU "AB12",
            // while an empty search matches every line and restores the full list.
            var inboundOrderlinesFilter = InboundOrderlinesListAux.Where(t => t.MaiSku.Contains(SearchTask) ||
                                                        t.MaiDescription.Contains(SearchTask)).ToList();
            InboundOrderlinesList = new
                    ObservableCollection<VibInboundOrderlinesVo1>(
                        inboundOrderlinesFilter);
            // AllSku follows the filter, e.g. 2 matching lines out of 10 gives 2.
            AllSku = inboundOrderlinesFilter.Count();

        }
    }
}
