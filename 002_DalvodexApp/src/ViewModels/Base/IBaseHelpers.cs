using Dalvodex.Entity.Common.Models.Entities.Tasks;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Dalvodex.App.ViewModels.Base
{
    /// <summary>
    /// Helpers shared by the task, query and function screens.
    /// </summary>
    public interface IBaseHelpers
    {
        /// <summary>
        /// Resolves a location code, as typed or read, to the session's locations with that code
        /// (none when it is unknown).
        /// </summary>
        Task<List<VlyLocationsVo1>> InputBoxLocationFrm(string code, bool isRawLocation = true, bool isWithLabes = false, bool isWithProcess = false);
    }
}
