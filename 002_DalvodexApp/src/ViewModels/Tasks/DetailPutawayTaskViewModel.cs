namespace Dalvodex.App.ViewModels.Tasks
{
    /// <summary>
    /// Holds no state of its own (the page shows fixed values); the base gives the keyboard command.
    /// </summary>
    public class DetailPutawayTaskViewModel : BaseViewModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DetailPutawayTaskViewModel"/> class.
        /// </summary>
        public DetailPutawayTaskViewModel()
        {

        }
    }
}
