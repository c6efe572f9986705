namespace Dalvodex.App.ViewModels.Tasks
{
    /// <summary>
    /// An additional field of an item (its name and label, and the list, label value, default,
    /// read-only and required flags the server sends for it).
    /// </summary>
    public class ComboBoxControl
    {
        public string Nombre { get; set; }
        public string Text { get; set; }
        public string Id { get; set; }
        public string IdLista { get; set; }
        public string ValorEtiqueta { get; set; }
        public string ValorPorDefecto { get; set; }
        public string SoloLectura { get; set; }
        public string Requerido { get; set; }
    }
}
