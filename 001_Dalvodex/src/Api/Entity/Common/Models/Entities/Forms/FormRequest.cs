/*
 * Adds a q_principal_search string next to the Form wrapped by FormResult.
 */
using Dalvodex.Api.Entity.Common.Models.Entities.Forms;

namespace Dalvodex.Api.Entity.Common.Models.Entities.Forms
{
    public class FormRequest : FormResult
    {
        public string q_principal_search { get; set; }
    }
}
