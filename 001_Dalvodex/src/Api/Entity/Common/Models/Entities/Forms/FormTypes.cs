namespace Dalvodex.Api.Entity.Common.Models.Entities.Forms
{
    /// <summary>
    /// The kind of answer a question takes (JSON "q_type").
    /// </summary>
    public enum TypeQDetail
    {
        Text,
        Check
    }

    /// <summary>
    /// A yes/no flag of a question (JSON "q_mandatory" and "q_principal_search").
    /// </summary>
    public enum QMandatory
    {
        No,
        Yes
    }
}
