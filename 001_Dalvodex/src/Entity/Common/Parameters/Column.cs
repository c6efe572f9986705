/*
 * Describes one column of a table request: data, name, whether it is searchable and orderable, and
 * its own Search.
 */
namespace Dalvodex.Entity.Common.Parameters
{
    public class Column
    {

        public string Data { get; set; }

        public string Name { get; set; }

        public bool Searchable { get; set; }   
      
        public bool Orderable { get; set; }

        public Search Search { get; set; }


    }

    
}
