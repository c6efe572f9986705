namespace Dalvodex.Entity.Common.Models.Responses.Entities
{
    /// <summary>
    /// Page info for a paged response. Example: 95 total rows with limit 10 on page 3 gives 10
    /// total pages and offset 20.
    /// </summary>
    public class meta
    {
        /// <summary>
        /// Cantidad total de registros de la respuesta
        /// </summary>
        public int total_rows { get; set; }
        /// <summary>
        /// Cantidad de registros retornados
        /// </summary>
        public int returned_rows { get; set; }
        /// <summary>
        /// Cantidad maxima de registros retornados
        /// </summary>
        public int limit { get; set; }
        /// <summary>
        /// Indica si la consulta tuvo una pagina anterior
        /// </summary>
        public bool has_prev_page { get; set; }
        /// <summary>
        /// Indica si la consulta tiene una siguiente pagina
        /// </summary>
        public bool has_next_pag { get; set; }
        /// <summary>
        /// Numero de pagina de la consulta
        /// </summary>
        public int page { get; set; }
        /// <summary>
        /// Numero total de paginas encontradas
        /// </summary>
        public int total_pages { get; set; }
        /// <summary>
        /// Numero de acuerdo al limite y pagina
        /// </summary>
        public int offset { get; set; }
        /// <summary>
        /// Se muestra el numero de pagina anterior en caso de existir
        /// </summary>
        public int prev_page { get; set; }
        /// <summary>
        /// Se muestra el numero de siguiente pagina en caso de existir
        /// </summary>
        public int next_page { get; set; }


    }
}
