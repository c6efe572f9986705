/*
 * Keeps an editable list of serial numbers for a task or a task item, and is driven by
 * MessagingCenter messages from the page rather than by commands. The constructor subscribes to
 * two messages: one adds the currently bound code as a new SerialNumber and clears the code, and
 * the other removes the SerialNumber it carries. The list starts as a copy of the given task's or
 * item's serial numbers.
 */
using Dalvodex.App.Views.Tasks;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using TaskModel = Dalvodex.App.Models.Tasks.Task;
namespace Dalvodex.App.ViewModels.Tasks;
public class SerialNumbersViewModel : BaseViewModel
{
    public SerialNumbersViewModel(TaskModel task=null, TaskItem product=null)
    {
        MessagingCenter.Subscribe<string, SerialNumber>(this, "DeleteTipoCompleteSerialCode", (sender, arg) => {
            DeleteTipoCompleteSerialCode(arg);
        });
        MessagingCenter.Subscribe<string>(this, "TipoCompleteSerialCode", (sender) => {
            TriggerSerialNumber();
        });
        if(task!=null)
            SerialNumberList=new ObservableCollection<SerialNumber>(task.SerialNumber);
        // When both arguments are given, this replaces the list built from the task, so the item's
        // serial numbers win.
        if (product != null)
            SerialNumberList = new ObservableCollection<SerialNumber>(product.SerialNumber);
    }
    string _serialNumnberCode;
    public string SerialNumnberCode
    {
        get
        {
            return _serialNumnberCode;
        }
        set
        {
            _serialNumnberCode = value;
            RaisedPropertyChange();
        }
    }
    public ObservableCollection<SerialNumber> _serialNumberList = new ObservableCollection<SerialNumber>();
    public ObservableCollection<SerialNumber> SerialNumberList
    {
        get
        {
            return _serialNumberList;
        }
        set
        {
            _serialNumberList = value;
            RaisedPropertyChange();
        }
    }

    void AddSerialNumber()
    {
        if (!string.IsNullOrEmpty(SerialNumnberCode))
            SerialNumberList.Add(new SerialNumber(SerialNumnberCode));
        // Clears the code even when nothing was added; the view is notified of this change.
        SerialNumnberCode = string.Empty;
    }

    void DeleteTipoCompleteSerialCode(SerialNumber serialNumber)
    {
        // SerialNumber does not override Equals, so only the same instance is removed; an instance
        // not in the list leaves it unchanged.
        SerialNumberList.Remove(serialNumber);
    }
    async void TriggerSerialNumber()
    {
        if (IsBusy)
            return;
        // While IsBusy is set, further triggers return without adding.
        IsBusy = true;
        AddSerialNumber();
        IsBusy = false;
    }
}
public class SerialNumber
{
    public SerialNumber(string serialNumber)
    {
        // Id and DisplayName both hold the typed code.
        DisplayName = serialNumber;
        Id = serialNumber;
    }
    public string Id { get; set; }
    public string DisplayName { get; set; }
}
