namespace Dalvodex.App.Models.Tasks
{
    /// <summary>
    /// An entry of the task type filter: the type's code and what the picker shows.
    /// </summary>
    public class SearchTaskModel
    {
        public string Id { get; set; }
        public string Descripcion { get; set; }
    }
}
