/*
 * Holds the inbound order lines shown by a popup, copying the list given to the constructor into
 * an observable collection that the view binds to.
 */
using Rg.Plugins.Popup.Services;
using Dalvodex.Api.Entity.Common.Models.Entities.Security.Tasks;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace Dalvodex.App.ViewModels.Popups
{
    public class TaskInboundCodePopupViewModel : BaseViewModel
    {
        private ObservableCollection<VibInboundOrderlinesVo1> inboundOrderlinesList;
        public ObservableCollection<VibInboundOrderlinesVo1> InboundOrderlinesList
        {
            get => inboundOrderlinesList;
            set
            {
                // The static Equals falls back to reference comparison for collections, so only
                // assigning a different instance raises PropertyChanged.
                if (Equals(InboundOrderlinesList, value)) return;
                inboundOrderlinesList = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// A null list makes the popup show an empty list.
        /// </summary>
        public TaskInboundCodePopupViewModel(List<VibInboundOrderlinesVo1> listCodes)
        {
            if (listCodes != null)
            {
                // The collection holds its own copy of the items, so later adds or removes on the
                // caller's list do not reach the popup.
                InboundOrderlinesList = new ObservableCollection<VibInboundOrderlinesVo1>(listCodes);
            }
            else
            {
                InboundOrderlinesList = new ObservableCollection<VibInboundOrderlinesVo1>();
                return;
            }
        }
    }
}
