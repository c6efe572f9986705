/*
 * Adds a bindable command to a task state; invoking it sends the "SelectOptionTask" message with
 * the item itself as argument, which TaskOptionsViewModel handles to change the task's state.
 */
using Dalvodex.Api.Entity.Common.Models.Entities.Security.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace Dalvodex.App.ViewModels.Popups.Templates
{
    public class TaskOptionsVMTemplate : TaskStates
    {
        public ICommand SelectStateCommand
        {
            get;
            set;
        }

        public TaskOptionsVMTemplate()
        {
            SelectStateCommand = new Command(OnSelectStateCommand);
        }

        void OnSelectStateCommand()
        {
                MessagingCenter.Send("SelectOptionTask", "SelectOptionTask", this);
        }
    }
}
