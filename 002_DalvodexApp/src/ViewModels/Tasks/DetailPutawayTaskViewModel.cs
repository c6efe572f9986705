namespace Dalvodex.App.ViewModels.Tasks
{
    /// <summary>
    /// Holds no state or behaviour, and the constructor does nothing.
    /// </summary>
    public class DetailPutawayTaskViewModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DetailPutawayTaskViewModel"/> class.
        /// </summary>
        public DetailPutawayTaskViewModel()
        {

        }
    }
}
