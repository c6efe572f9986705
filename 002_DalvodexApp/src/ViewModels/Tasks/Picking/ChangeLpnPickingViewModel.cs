/*
 * Empty view model with only a parameterless constructor and no state.
 */
namespace Dalvodex.App.ViewModels.Tasks.Picking
{
    public class ChangeLpnPickingViewModel
    {
        public ChangeLpnPickingViewModel()
        {

        }
    }
}
