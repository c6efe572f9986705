/*
 * Describes one task state with a code, a display name and an isEnable flag.
 */
namespace Dalvodex.Api.Entity.Common.Models.Entities.Security.Tasks
{
    public class TaskStates
    {
        public string taskstate_code { get; set; }
        public string taskstate_name { get; set; }
        public bool isEnable { get; set; }
    }
}
