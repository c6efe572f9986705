namespace Dalvodex.App.Models.Functions
{
    /// <summary>
    /// A provider row of the provider search: its row number and the columns of the pipe-separated
    /// reply (No|PrvId|PrvUid|PrvName|PrvAddress|PrvState|CitName).
    /// </summary>
    public class VmtProvidersVo1
    {
        public int No { get; set; }
        public long PrvId { get; set; }
        public long PrvUid { get; set; }
        public string PrvName { get; set; }
        public string PrvAddress { get; set; }
        public string PrvState { get; set; }
        public string CitName { get; set; }
    }
}
