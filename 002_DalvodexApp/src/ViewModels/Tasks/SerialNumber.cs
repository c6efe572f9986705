/*
 * Entry whose DisplayName is shown and compared as the duplicate key.
 */
namespace Dalvodex.App.ViewModels.Tasks
{
    public class SerialNumber
    {
        public string DisplayName { get; set; }
    }
}
