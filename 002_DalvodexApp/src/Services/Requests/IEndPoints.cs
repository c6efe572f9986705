/*
 * Maps each Dalvodex API route to a Refit method so Refit can generate the HTTP client: the
 * attribute's verb and path are what is sent, a {name} in the path takes the parameter of that
 * name, a [Query] object is spread into query-string pairs from its properties, a [Body] object
 * becomes the request content, and any other parameter becomes a query pair keyed by its own name.
 * The routes cover sign-in, settings, tasks, inbound, putaway, inventory counts, picking,
 * outbound, stock queries and the Functions screens.
 */
using Refit;
using Dalvodex.Api.Entity.Common.Models.Entities.Security.Access;
using Dalvodex.Api.Entity.Common.Models.Entities.Security.Tasks;
using Dalvodex.Api.Entity.Common.Models.Entities.Settings.DTO;
using Dalvodex.Api.Entity.Common.Models.Entities.Tasks;
using System.Threading.Tasks;
using System.Net.Http;
using Dalvodex.Api.Entity.Common.Models.Entities.Queries.DTO;

namespace Dalvodex.App.Services.Requests
{
    /// <summary>
    /// The Dalvodex REST API as the app calls it (through Refit). Every method answers the raw
    /// response: callers check the status and read ServiceResponse&lt;T&gt; from the content.
    /// </summary>
    public interface IEndPoints
    {
        /// <summary>
        /// Credentials go in the POST body, so they stay out of the URL; LoginByAdmin posts its own
        /// query type to a separate route.
        /// </summary>
        [Post("/api/Login")]
        Task<HttpResponseMessage> Login([Body] LoginModelQuery login);

        [Post("/api/LoginByAdmin")]
        Task<HttpResponseMessage> LoginByAdmin([Body] LoginAdminModelQuery login);

        /// <summary>
        /// With no parameters, the request is the bare path.
        /// </summary>
        [Get("/api/GetNodes")]
        Task<HttpResponseMessage> GetNodes();

        [Post("/api/RefreshToken")]
        Task<HttpResponseMessage> RefreshToken([Body] RefreshTokenQuery refresh);

        /// <summary>
        /// The DTO's properties become query pairs; UpdateFeatureByClient below sends its change in
        /// a POST body instead.
        /// </summary>
        [Get("/api/GetAllSettingsByClient")]
        Task<HttpResponseMessage> GetAllSettingsByClient([Query] TmtSettingsDto settings);

        [Post("/api/UpdateFeatureByClient")]
        Task<HttpResponseMessage> UpdateFeatureByClient([Body] UpdateFeatureDto settings);

        /// <summary>
        /// The fully qualified query types here and below are taken from Dalvodex.Entity rather
        /// than from the imported Dalvodex.Api.Entity namespaces; a short name would resolve only
        /// through those imports.
        /// </summary>
        [Get("/api/GetUserTasks")]
        Task<HttpResponseMessage> GetUserTasks([Query] Dalvodex.Entity.Common.Models.Entities.Tasks.VmtTasksVo1Query taskQuery);

        [Post("/api/SetTaskState")]
        Task<HttpResponseMessage> SetTaskState([Body] Dalvodex.Entity.Common.Models.Entities.Tasks.VmtUpdateTaskQuery updateQuery);

        [Get("/api/GetTaskStates")]
        Task<HttpResponseMessage> GetTaskStates();

        /// <summary>
        /// Sent as a GET, so the filter's properties travel in the query string, not in a body.
        /// </summary>
        [Get("/api/CloseInboundTask")]
        Task<HttpResponseMessage> CloseInboundTask([Query] CloseInboundTaskQuery filter);

        [Post("/api/CreateInboundLine")]
        Task<HttpResponseMessage> CreateInboundLine([Body] CreateInboundLineQuery createInbound);

        [Get("/api/GetVinLpnsVo6")]
        Task<HttpResponseMessage> GetVinLpnsVo6([Query] Dalvodex.Entity.Common.Models.Entities.Tasks.VinLpnsVo6Query query);

        /// <summary>
        /// id fills the path, and node, which is not in the template, becomes a query pair: id 7
        /// with node "N1" requests /api/GetQAStatesByOwner/7?node=N1, the same shape as the
        /// TasksMethodsModel route.
        /// </summary>
        [Get("/api/GetQAStatesByOwner/{id}")]
        Task<HttpResponseMessage> GetQAStatesByOwner(int id, string node);

        /// <summary>
        /// node alone goes in the query string, giving /api/GetLpnNextCode?node=N1 for node "N1".
        /// </summary>
        [Get("/api/GetLpnNextCode")]
        Task<HttpResponseMessage> GetLpnNextCode(string node);

        /// <summary>
        /// Same pattern with a long id: id 42 and node "N1" give
        /// /api/GetInboundOrderlines/42?node=N1.
        /// </summary>
        [Get("/api/GetInboundOrderlines/{id}")]
        Task<HttpResponseMessage> GetInboundOrderlines(long id, string node);

        [Get("/api/GetInboundOrderlineDetail")]
        Task<HttpResponseMessage> GetInboundOrderlineDetail([Query] InboundOrderlineDetailQuery inboundOrderlineDetailQuery);

        [Get("/api/GetVlyLocations")]
        Task<HttpResponseMessage> GetVlyLocations([Query] Dalvodex.Entity.Common.Models.Entities.Tasks.VlyLocationsVo1Query vlyLocationsVo1);

        /// <summary>
        /// Takes no filter, so only the bare path is requested.
        /// </summary>
        [Get("/api/GetIteminboundWorks")]
        Task<HttpResponseMessage> GetIteminboundWorks();

        [Get("/api/GetVinLpnsVo4")]
        Task<HttpResponseMessage> GetVinLpnsVo4([Query] Dalvodex.Entity.Common.Models.Entities.Tasks.VlyLpnsVo4Query query);

        /// <summary>
        /// Query keys are parameter names, so this route sends ?node= while the inventory and
        /// picking routes send ?nodeName=; renaming a parameter changes the key the server reads.
        /// </summary>
        [Get("/api/GetPutawayById/{id}")]
        Task<HttpResponseMessage> GetPutawayById(int id, string node);

        /// <summary>
        /// ConfirmPutaway and PutawayTaskLocation post the same body types as
        /// FunctionsConfirmLocation and FunctionsUpdateLocation further down, each to its own
        /// route.
        /// </summary>
        [Post("/api/ConfirmPutaway")]
        Task<HttpResponseMessage> ConfirmPutaway([Body] ConfirmPutawayQuery query);

        [Post("/api/PutawayTaskLocation")]
        Task<HttpResponseMessage> PutawayTaskLocation([Body] UpdateTaskLocationQuery query);

        [Post("/api/CreateCountInventory")]
        Task<HttpResponseMessage> CreateCountInventory([Body] CreateInvCountQuery query);

        [Post("/api/CreateTinInvTaskRcComplete")]
        Task<HttpResponseMessage> CreateTinInvTaskRcComplete([Body] CreateInventoryTaskRcQuery query);

        /// <summary>
        /// Three values are split between path and query: id 12, nodeName "N1" and userName "op"
        /// request /api/GetInventoryById/12?nodeName=N1&amp;userName=op.
        /// </summary>
        [Get("/api/GetInventoryById/{id}")]
        Task<HttpResponseMessage> GetInventoryById(int id, string nodeName, string userName);

        [Get("/api/GetInventoryRCById/{id}")]
        Task<HttpResponseMessage> GetInventoryRCById(int id, string nodeName);

        /// <summary>
        /// LocationId is nullable and keeps its capital L as the query key, unlike the lower-case
        /// nodeName beside it.
        /// </summary>
        [Get("/api/GetTinInventoryCountsById/{id}")]
        Task<HttpResponseMessage> GetTinInventoryCountsById(int id, string nodeName, int? LocationId);

        [Get("/api/GetTinInventoryTaskLinesById/{id}")]
        Task<HttpResponseMessage> GetTinInventoryTaskLinesById(int id, string nodeName);

        /// <summary>
        /// Next and previous line take the same InvTaskDto: id goes in the path and the DTO's
        /// properties follow as query pairs.
        /// </summary>
        [Get("/api/GetInvTaskNextLineById/{id}")]
        Task<HttpResponseMessage> GetInvTaskNextLineById(int id, [Query] InvTaskDto filter);

        [Get("/api/GetInvTaskPreviousLineById/{id}")]
        Task<HttpResponseMessage> GetInvTaskPreviousLineById(int id, [Query] InvTaskDto filter);

        [Get("/api/GetInventoryItemsByCodeVo")]
        Task<HttpResponseMessage> GetInventoryItemsByCodeVo([Query] InvItemsDto filter);

        [Get("/api/GetVinInventoryTaskCountDetailById/{id}")]
        Task<HttpResponseMessage> GetVinInventoryTaskCountDetailById(int id, string nodeName, int? LocationId);

        [Post("/api/DeleteInventoryCount")]
        Task<HttpResponseMessage> DeleteInventoryCount([Body] DeleteInventoryCount filter);

        [Get("/api/GetItemVo5")]
        Task<HttpResponseMessage> GetItemVo5([Query] VmtItemVo5Dto filter);

        [Post("/api/SetInventoryTaskLineEmpty")]
        Task<HttpResponseMessage> SetInventoryTaskLineEmpty([Body] SetInventoryLineEmptyDto filter);

        [Get("/api/GetVinInventoryTaskRcVo1ById/{id}")]
        Task<HttpResponseMessage> GetVinInventoryTaskRcVo1ById(int id, string nodeName);

        [Get("/api/GetTinLpnByCode")]
        Task<HttpResponseMessage> GetTinLpnByCode([Query] TinInventoryDto query);

        [Get("/api/GetPickingById/{id}")]
        Task<HttpResponseMessage> GetPickingById(int id, string nodeName);

        /// <summary>
        /// currentId defaults to null, so a call may pass only id and nodeName.
        /// </summary>
        [Get("/api/GetPickingCurrentLine/{id}")]
        Task<HttpResponseMessage> GetPickingCurrentLine(int id, string nodeName, int? currentId = null);

        [Get("/api/GetNextPickingOrderLineById/{id}")]
        Task<HttpResponseMessage> GetNextPickingOrderLineById(int id, string nodeName, string userName);

        /// <summary>
        /// Refit sends the attribute's path, not the method name, so the route's spelling must
        /// match the server's even if the method is renamed; the same holds for
        /// FunctionsReassingLocation.
        /// </summary>
        [Get("/api/GetPreviusPickingOrderlineById/{id}")]
        Task<HttpResponseMessage> GetPreviusPickingOrderlineById(int id, string nodeName, string userName);

        [Get("/api/GetItemUom")]
        Task<HttpResponseMessage> GetItemUom([Query] TmtItemUomDto query);

        [Get("/api/GetListItemsUomsbyId")]
        Task<HttpResponseMessage> GetListItemsUomsbyId([Query] TmtItemUomsDto query);

        /// <summary>
        /// These three picking writes each post a single DTO as the body.
        /// </summary>
        [Post("/api/CreatePickingOrderline")]
        Task<HttpResponseMessage> CreatePickingOrderline([Body] CreatePickingOrderLineDto query);

        [Post("/api/SetPickingOrderLine")]
        Task<HttpResponseMessage> SetPickingOrderLine([Body] SetPickingOrderLineDto filter);

        [Post("/api/ClosePickingTaskContainer")]
        Task<HttpResponseMessage> ClosePickingTaskContainer([Body] ClosePickingTaskContainerDto filter);

        [Get("/api/GetVobPickingTaskLpnsVo6ByCriteria")]
        Task<HttpResponseMessage> GetVobPickingTaskLpnsVo6ByCriteria([Query] VobPickingTaskLpnsDto filter);

        /// <summary>
        /// id fills the path and the VobOutboundDto adds its properties as query pairs.
        /// </summary>
        [Get("/api/GetVobOutById/{id}")]
        Task<HttpResponseMessage> GetVobOutById(int id, [Query] VobOutboundDto query);

        [Get("/api/GetTinOutBoundLpnByPLCode")]
        Task<HttpResponseMessage> GetTinOutBoundLpnByPLCode([Query] TinOutBoundDto query);

        [Post("/api/CreateOutboundOrderLine")]
        Task<HttpResponseMessage> CreateOutboundOrderLine([Body] CreateOutBoundOrderLine2Dto query);

        [Post("/api/CompleteTask")]
        Task<HttpResponseMessage> CompleteTask([Body] TmtTasksCompleteDto query);

        /// <summary>
        /// GetTinLpnItems reads with the same TinInventoryDto as GetTinLpnByCode,
        /// FunctionsGetTinLpn and GetIdByLpnCode, so a change to that type reaches the query
        /// strings of all four routes.
        /// </summary>
        [Get("/api/GetTinLpnItems")]
        Task<HttpResponseMessage> GetTinLpnItems([Query] TinInventoryDto query);

        [Get("/api/GetTinItemsByLocation")]
        Task<HttpResponseMessage> GetTinItemsByLocation([Query] TinLocationInventoryDto query);

        [Get("/api/GetTinItemsByCriteria")]
        Task<HttpResponseMessage> GetTinItemsByCriteria([Query] TinInventoryBySerialDto query);

        /// <summary>
        /// The two inbound order lookups share VinInboundOrderDto but call different routes.
        /// </summary>
        [Get("/api/GetVibInboundOrder")]
        Task<HttpResponseMessage> GetVibInboundOrder([Query] VinInboundOrderDto query);

        [Get("/api/GetVibInboundOrdersVo1Criteria2")]
        Task<HttpResponseMessage> GetVibInboundOrdersVo1Criteria2([Query] VinInboundOrderDto query);

        [Get("/api/GetProviderCriteria")]
        Task<HttpResponseMessage> GetProviderCriteria([Query] VmtProvidersVo1Dto query);

        [Get("/api/GetPickingTasksById/{id}")]
        Task<HttpResponseMessage> GetPickingTasksById(int id, string nodeName);

        [Get("/api/GetPickingTaskLinesById/{id}")]
        Task<HttpResponseMessage> GetPickingTaskLinesById(int id, string nodeName);

        /// <summary>
        /// Lines by location take only a query object with no id in the path, unlike the two ById
        /// routes above.
        /// </summary>
        [Get("/api/GetPickingTaskLinesByLocation")]
        Task<HttpResponseMessage> GetPickingTaskLinesByLocation([Query] TobPickingTasklinesDto filter);

        [Post("/api/FunctionsUpdateLocation")]
        Task<HttpResponseMessage> FunctionsUpdateLocation([Body] UpdateTaskLocationQuery query);

        [Post("/api/FunctionsConfirmLocation")]
        Task<HttpResponseMessage> FunctionsConfirmLocation([Body] ConfirmPutawayQuery query);

        [Post("/api/FunctionsTaskResume")]
        Task<HttpResponseMessage> FunctionsTaskResume([Body] Dalvodex.Api.Entity.Common.Models.Entities.Functions.DTO.ResumeDto query);

        [Get("/api/FunctionsGetTinLpn")]
        Task<HttpResponseMessage> FunctionsGetTinLpn([Query] TinInventoryDto query);

        [Post("/api/FunctionsReassingLocation")]
        Task<HttpResponseMessage> FunctionsReassingLocation([Body] Dalvodex.Api.Entity.Common.Models.Entities.Functions.DTO.ReassingDto query);

        [Get("/api/FunctionsGetUserTasks")]
        Task<HttpResponseMessage> FunctionsGetUserTasks([Query] Dalvodex.Api.Entity.Common.Models.Entities.Functions.DTO.VmtTasksVo1Dto query);

        [Get("/api/FunctionsGetPutawayById/{id}")]
        Task<HttpResponseMessage> FunctionsGetPutawayById(int id, string nodeName);

        /// <summary>
        /// FunctionsRelocate and QueryFunctionsRelocate post different DTOs, RelocateDto and
        /// RelocateLpnsDto, to separate routes.
        /// </summary>
        [Post("/api/FunctionsRelocate")]
        Task<HttpResponseMessage> FunctionsRelocate([Body] Dalvodex.Api.Entity.Common.Models.Entities.Functions.DTO.RelocateDto relocate);

        [Post("/api/QueryFunctionsRelocate")]
        Task<HttpResponseMessage> QueryFunctionsRelocate([Body] Dalvodex.Api.Entity.Common.Models.Entities.Functions.DTO.RelocateLpnsDto relocate);

        /// <summary>
        /// With [Body], the parameter name is not sent, so the name relocate has no bearing on this
        /// TransferDto request.
        /// </summary>
        [Post("/api/FunctionTransfer")]
        Task<HttpResponseMessage> FunctionTransfer([Body] Dalvodex.Api.Entity.Common.Models.Entities.Functions.DTO.TransferDto relocate);

        [Get("/api/GetIdByLpnCode")]
        Task<HttpResponseMessage> GetIdByLpnCode([Query] TinInventoryDto query);

        [Post("/api/CreateInboundOrder")]
        Task<HttpResponseMessage> CreateInboundOrder([Body] Dalvodex.Api.Entity.Common.Models.Entities.Functions.DTO.CreateInboundOrderDto query);

        /// <summary>
        /// ProcessPickingLine2 and ProcessPickingLine3 take the same ProcessPickingLineDto, while
        /// ProcessPickingLine4 takes ProcessPickingLineBalancesDto; the route the caller picks
        /// decides which server operation runs.
        /// </summary>
        [Post("/api/ProcessPickingLine2")]
        Task<HttpResponseMessage> ProcessPickingLine2([Body] Dalvodex.Api.Entity.Common.Models.Entities.Functions.DTO.ProcessPickingLineDto query);

        [Post("/api/ProcessPickingLine3")]
        Task<HttpResponseMessage> ProcessPickingLine3([Body] Dalvodex.Api.Entity.Common.Models.Entities.Functions.DTO.ProcessPickingLineDto query);

        [Post("/api/ProcessPickingLine4")]
        Task<HttpResponseMessage> ProcessPickingLine4([Body] Dalvodex.Api.Entity.Common.Models.Entities.Functions.DTO.ProcessPickingLineBalancesDto query);
    }
}
