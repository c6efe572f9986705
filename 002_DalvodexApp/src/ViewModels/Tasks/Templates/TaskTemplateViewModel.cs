/*
 * Gives each task record a command that broadcasts the record itself as a "SelectTask" message
 * from sender "Ok", which TasksViewModel handles.
 */
using Xamarin.Forms;
using Dalvodex.Entity.Common.Models.Entities.Tasks;
using System.Windows.Input;

namespace Dalvodex.App.ViewModels.Tasks.Templates
{
    public class TaskTemplateViewModel : VmtTasksVo1
     {

        public ICommand TaskCommand { get; set; }

        public TaskTemplateViewModel()
        {
            TaskCommand = new Command(OnTaskCommand);
        }


        private void OnTaskCommand()
        {
            MessagingCenter.Send<string, TaskTemplateViewModel>("Ok", "SelectTask", this);
        }
    }
}
