/*
 * Looks up a location code for the session's node, depot and owner through the API and returns the
 * matching locations. The assembly attribute registers the class with the Xamarin.Forms
 * DependencyService, so screens reach it through DependencyService.Get<IBaseHelpers>().
 */
using Dalvodex.App.ViewModels.Base;
using Dalvodex.Entity.Common.Models.Entities.Tasks;
using System.Collections.Generic;
using System.Threading.Tasks;

[assembly: Xamarin.Forms.Dependency(typeof(BaseHelpers))]

namespace Dalvodex.App.ViewModels.Base
{
    public class BaseHelpers : BaseViewModel, IBaseHelpers
    {
        public async Task<List<VlyLocationsVo1>> InputBoxLocationFrm(string code, bool isRawLocation = true, bool isWithLabes = false, bool isWithProcess = false)
        {
            // A blank or whitespace code answers an empty list without calling the server.
            if (string.IsNullOrWhiteSpace(code))
                return new List<VlyLocationsVo1>();

            var login = GlobalSetting.GetInstance().Login;
            var response = await ApiManager.GetVlyLocations(new VlyLocationsVo1Query
            {
                Node = login.selectedNode,
                LocDepotId = login.selectedDepot_id,
                LocOwnerId = login.selectedOwner_id,
                LocCode = isRawLocation ? code : code.Trim(),
                LocType = ""
            });
            if (!response.IsSuccessStatusCode)
            {
                // A 401 renews the token and repeats the whole lookup with the same arguments; any
                // other refusal yields an empty list, the same answer as an unknown code.
                if (await IsRefreshToken(response))
                    return await InputBoxLocationFrm(code, isRawLocation, isWithLabes, isWithProcess);
                return new List<VlyLocationsVo1>();
            }
            return await ConvertListData<VlyLocationsVo1>(response);
        }
    }
}
