/*
 * Implements the app's REST endpoint interface by turning each interface call into an HTTP request
 * through a Refit request builder. Every method puts its parameters into an object array in
 * declaration order. It then names the interface method by string together with its exact
 * parameter types, asks the builder for the matching request function, runs that function with the
 * shared HttpClient and returns the result cast to Task<HttpResponseMessage>. The HttpClient and
 * the builder are supplied once through the constructor and are the only state, and no method
 * changes them, so once the instance exists the methods can be called in any order. Route, verb
 * and body placement are not decided here; the builder takes them from the interface method it
 * finds.
 */
namespace Refit.Implementation {
    using Dalvodex.Api.Entity.Common.Models.Entities.Security.Access;
    using Dalvodex.Api.Entity.Common.Models.Entities.Security.Tasks;
    using Xamarin.Forms.Xaml;
    using Dalvodex.Api.Entity.Common.Models.Entities.Settings.DTO;
    using System.Diagnostics.CodeAnalysis;
    using System.Diagnostics;
    using Dalvodex.Api.Entity.Common.Models.Entities.Tasks;
    using System.Threading.Tasks;
    using System.Reflection;
    using Dalvodex.AppRefitInternalGenerated;
    using System.Net.Http;
    using Dalvodex.Api.Entity.Common.Models.Entities.Queries.DTO;
    using System.ComponentModel;
    using System;
    
    
    /// <inheritdoc />
    [ExcludeFromCodeCoverage]
    [DebuggerNonUserCode]
    [global::Dalvodex.AppRefitInternalGenerated.Preserve]
    [EditorBrowsable(EditorBrowsableState.Never)]
    [Obfuscation(Exclude=true)]
    internal static class Generated {
        
        /// <summary>
        /// The class name is the interface's full name with its dots removed, and Refit finds the
        /// implementation by that name through reflection. Refit then creates it with an
        /// (HttpClient, IRequestBuilder) constructor, so renaming the class or changing the
        /// constructor's parameter list stops the client from being built. It is private and hidden
        /// from editors because callers only ever reach it as IEndPoints. The Preserve attribute
        /// marks it to be kept by the linker, since nothing refers to it except by reflection.
        /// </summary>
        [ExcludeFromCodeCoverage]
        [DebuggerNonUserCode]
        [global::Dalvodex.AppRefitInternalGenerated.Preserve]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Obfuscation(Exclude=true)]
        private class DalvodexAppServicesRequestsIEndPoints : global::Dalvodex.App.Services.Requests.IEndPoints {
            
            /// <summary>
            /// Turns a method name plus a parameter Type list into a function that sends the
            /// request. It is the only place any request shape is decided, so every endpoint method
            /// below depends on it.
            /// </summary>
            private readonly IRequestBuilder requestBuilder;

            /// <summary>
            /// Every request function is invoked with this same client, so its base address,
            /// default headers and message handlers apply to every endpoint alike. It is assigned
            /// once and never replaced.
            /// </summary>
            public HttpClient Client { get; }

            /// <inheritdoc />
            public DalvodexAppServicesRequestsIEndPoints(HttpClient client, IRequestBuilder requestBuilder) {
                // Neither value is checked here. A null client or builder shows up only when the
                // first endpoint method runs, not at construction.
                Client = client;
                this.requestBuilder = requestBuilder;
            }

            /// <inheritdoc />
            public Task<HttpResponseMessage> Login(LoginModelQuery login) {
                // The builder pairs element i of this array with parameter i of the interface
                // method, so the array must follow the same order as the Type list on the next
                // line.
                var arguments = new object[] { login };
                // The builder looks the method up by the name string and the Type array together
                // and returns a function of (client, arguments); calling it yields the request
                // task as an object. The cast holds because the interface method returns
                // Task<HttpResponseMessage>, so the caller gets the whole response message and
                // reads the body itself. The null third argument means there are no generic type
                // arguments, since none of these methods is generic.
                return (Task<HttpResponseMessage>)requestBuilder.BuildRestResultFuncForMethod("Login", new Type[] { typeof(LoginModelQuery) }, null)(Client, arguments);
            }

            /// <inheritdoc />
            public Task<HttpResponseMessage> LoginByAdmin(LoginAdminModelQuery login) {
                var arguments = new object[] { login };
                // The flow is the same as Login. Only the name string and the parameter type
                // differ, and those two alone decide which interface method's route and verb are
                // used.
                return (Task<HttpResponseMessage>)requestBuilder.BuildRestResultFuncForMethod("LoginByAdmin", new Type[] { typeof(LoginAdminModelQuery) }, null)(Client, arguments);
            }

            /// <inheritdoc />
            public Task<HttpResponseMessage> GetNodes() {
                // A method without parameters passes an empty array, not null, so the request
                // function receives zero arguments.
                var arguments = new object[] { };
                // The empty Type array asks for a GetNodes that takes no parameters, so the lookup
                // still resolves to one signature even if other members share the name.
                return (Task<HttpResponseMessage>)requestBuilder.BuildRestResultFuncForMethod("GetNodes", new Type[] {  }, null)(Client, arguments);
            }

            /// <inheritdoc />
            public Task<HttpResponseMessage> RefreshToken(RefreshTokenQuery refresh) {
                // A null refresh query is stored in the array as a null element and handed to the
                // builder unchanged; nothing here rejects it.
                var arguments = new object[] { refresh };
                return (Task<HttpResponseMessage>)requestBuilder.BuildRestResultFuncForMethod("RefreshToken", new Type[] { typeof(RefreshTokenQuery) }, null)(Client, arguments);
            }

            /// <inheritdoc />
            public Task<HttpResponseMessage> GetAllSettingsByClient(TmtSettingsDto settings) {
                var arguments = new object[] { settings };
                // The name string must equal the interface member's name exactly. The compiler
                // does not check this string, so renaming the interface method without updating it
                // makes the lookup fail when the call runs, not when it compiles.
                return (Task<HttpResponseMessage>)requestBuilder.BuildRestResultFuncForMethod("GetAllSettingsByClient", new Type[] { typeof(TmtSettingsDto) }, null)(Client, arguments);
            }

            /// <inheritdoc />
            public Task<HttpResponseMessage> UpdateFeatureByClient(UpdateFeatureDto settings) {
                var arguments = new object[] { settings };
                return (Task<HttpResponseMessage>)requestBuilder.BuildRestResultFuncForMethod("UpdateFeatureByClient", new Type[] { typeof(UpdateFeatureDto) }, null)(Client, arguments);
            }

            /// <inheritdoc />
            public Task<HttpResponseMessage> GetUserTasks(Dalvodex.Entity.Common.Models.Entities.Tasks.VmtTasksVo1Query taskQuery) {
                var arguments = new object[] { taskQuery };
                // The parameter type is written with its full name, which pins the exact type. A
                // class of the same name in another namespace would not match the interface
                // parameter.
                return (Task<HttpResponseMessage>)requestBuilder.BuildRestResultFuncForMethod("GetUserTasks", new Type[] { typeof(Dalvodex.Entity.Common.Models.Entities.Tasks.VmtTasksVo1Query) }, null)(Client, arguments);
            }

            /// <inheritdoc />
            public Task<HttpResponseMessage> SetTaskState(Dalvodex.Entity.Common.Models.Entities.Tasks.VmtUpdateTaskQuery updateQuery) {
                var arguments = new object[] { updateQuery };
                return (Task<HttpResponseMessage>)requestBuilder.BuildRestResultFuncForMethod("SetTaskState", new Type[] { typeof(Dalvodex.Entity.Common.Models.Entities.Tasks.VmtUpdateTaskQuery) }, null)(Client, arguments);
            }

            /// <inheritdoc />
            public Task<HttpResponseMessage> GetTaskStates() {
                var arguments = new object[] { };
                // Like GetNodes, this sends no arguments, so everything in the request comes from
                // the interface method's definition and the client's defaults.
                return (Task<HttpResponseMessage>)requestBuilder.BuildRestResultFuncForMethod("GetTaskStates", new Type[] {  }, null)(Client, arguments);
            }

            /// <inheritdoc />
            public Task<HttpResponseMessage> CloseInboundTask(CloseInboundTaskQuery filter) {
                var arguments = new object[] { filter };
                return (Task<HttpResponseMessage>)requestBuilder.BuildRestResultFuncForMethod("CloseInboundTask", new Type[] { typeof(CloseInboundTaskQuery) }, null)(Client, arguments);
            }

            /// <inheritdoc />
            public Task<HttpResponseMessage> CreateInboundLine(CreateInboundLineQuery createInbound) {
                var arguments = new object[] { createInbound };
                return (Task<HttpResponseMessage>)requestBuilder.BuildRestResultFuncForMethod("CreateInboundLine", new Type[] { typeof(CreateInboundLineQuery) }, null)(Client, arguments);
            }

            /// <inheritdoc />
            public Task<HttpResponseMessage> GetVinLpnsVo6(Dalvodex.Entity.Common.Models.Entities.Tasks.VinLpnsVo6Query query) {
                var arguments = new object[] { query };
                return (Task<HttpResponseMessage>)requestBuilder.BuildRestResultFuncForMethod("GetVinLpnsVo6", new Type[] { typeof(Dalvodex.Entity.Common.Models.Entities.Tasks.VinLpnsVo6Query) }, null)(Client, arguments);
            }

            /// <inheritdoc />
            public Task<HttpResponseMessage> GetQAStatesByOwner(int id, string node) {
                // The int id is boxed into the object array next to the node string. For example,
                // id 7 and node "N1" give the arguments {7, "N1"}, which are matched against {int,
                // string}.
                var arguments = new object[] { id, node };
                // The count and the order of the Type entries must mirror the interface
                // parameters. Written as {string, int}, the list would name a different signature
                // and the lookup would not find it.
                return (Task<HttpResponseMessage>)requestBuilder.BuildRestResultFuncForMethod("GetQAStatesByOwner", new Type[] { typeof(int), typeof(string) }, null)(Client, arguments);
            }

            /// <inheritdoc />
            public Task<HttpResponseMessage> GetLpnNextCode(string node) {
                var arguments = new object[] { node };
                return (Task<HttpResponseMessage>)requestBuilder.BuildRestResultFuncForMethod("GetLpnNextCode", new Type[] { typeof(string) }, null)(Client, arguments);
            }

            /// <inheritdoc />
            public Task<HttpResponseMessage> GetInboundOrderlines(long id, string node) {
                // Here the id is a long, so the array holds a boxed long and the Type list says
                // long. Writing int instead would describe a different signature and miss the
                // interface method.
                var arguments = new object[] { id, node };
                return (Task<HttpResponseMessage>)requestBuilder.BuildRestResultFuncForMethod("GetInboundOrderlines", new Type[] { typeof(long), typeof(string) }, null)(Client, arguments);
            }

            /// <inheritdoc />
            public Task<HttpResponseMessage> GetInboundOrderlineDetail(InboundOrderlineDetailQuery inboundOrderlineDetailQuery) {
                var arguments = new object[] { inboundOrderlineDetailQuery };
                return (Task<HttpResponseMessage>)requestBuilder.BuildRestResultFuncForMethod("GetInboundOrderlineDetail", new Type[] { typeof(InboundOrderlineDetailQuery) }, null)(Client, arguments);
            }

            /// <inheritdoc />
            public Task<HttpResponseMessage> GetVlyLocations(Dalvodex.Entity.Common.Models.Entities.Tasks.VlyLocationsVo1Query vlyLocationsVo1) {
                var arguments = new object[] { vlyLocationsVo1 };
                return (Task<HttpResponseMessage>)requestBuilder.BuildRestResultFuncForMethod("GetVlyLocations", new Type[] { typeof(Dalvodex.Entity.Common.Models.Entities.Tasks.VlyLocationsVo1Query) }, null)(Client, arguments);
            }

            /// <inheritdoc />
            public Task<HttpResponseMessage> GetIteminboundWorks() {
                var arguments = new object[] { };
                return (Task<HttpResponseMessage>)requestBuilder.BuildRestResultFuncForMethod("GetIteminboundWorks", new Type[] {  }, null)(Client, arguments);
            }

            /// <inheritdoc />
            public Task<HttpResponseMessage> GetVinLpnsVo4(Dalvodex.Entity.Common.Models.Entities.Tasks.VlyLpnsVo4Query query) {
                // The lookup uses the declared parameter type, VlyLpnsVo4Query. Only the name
                // string and this type must agree with the interface; the words in the method name
                // play no part.
                var arguments = new object[] { query };
                return (Task<HttpResponseMessage>)requestBuilder.BuildRestResultFuncForMethod("GetVinLpnsVo4", new Type[] { typeof(Dalvodex.Entity.Common.Models.Entities.Tasks.VlyLpnsVo4Query) }, null)(Client, arguments);
            }

            /// <inheritdoc />
            public Task<HttpResponseMessage> GetPutawayById(int id, string node) {
                var arguments = new object[] { id, node };
                // GetPutawayById and FunctionsGetPutawayById have the same (int, string)
                // signature, so the name string is the only thing that sends each call to its own
                // endpoint.
                return (Task<HttpResponseMessage>)requestBuilder.BuildRestResultFuncForMethod("GetPutawayById", new Type[] { typeof(int), typeof(string) }, null)(Client, arguments);
            }

            /// <inheritdoc />
            public Task<HttpResponseMessage> ConfirmPutaway(ConfirmPutawayQuery query) {
                var arguments = new object[] { query };
                // ConfirmPutawayQuery is also the parameter of FunctionsConfirmLocation. The same
                // object can go to either endpoint, and the method name passed to the builder
                // alone decides which one.
                return (Task<HttpResponseMessage>)requestBuilder.BuildRestResultFuncForMethod("ConfirmPutaway", new Type[] { typeof(ConfirmPutawayQuery) }, null)(Client, arguments);
            }

            /// <inheritdoc />
            public Task<HttpResponseMessage> PutawayTaskLocation(UpdateTaskLocationQuery query) {
                var arguments = new object[] { query };
                // This method shares UpdateTaskLocationQuery with FunctionsUpdateLocation, so
                // again only the name string separates the two endpoints.
                return (Task<HttpResponseMessage>)requestBuilder.BuildRestResultFuncForMethod("PutawayTaskLocation", new Type[] { typeof(UpdateTaskLocationQuery) }, null)(Client, arguments);
            }

            /// <inheritdoc />
            public Task<HttpResponseMessage> CreateCountInventory(CreateInvCountQuery query) {
                var arguments = new object[] { query };
                return (Task<HttpResponseMessage>)requestBuilder.BuildRestResultFuncForMethod("CreateCountInventory", new Type[] { typeof(CreateInvCountQuery) }, null)(Client, arguments);
            }

            /// <inheritdoc />
            public Task<HttpResponseMessage> CreateTinInvTaskRcComplete(CreateInventoryTaskRcQuery query) {
                var arguments = new object[] { query };
                return (Task<HttpResponseMessage>)requestBuilder.BuildRestResultFuncForMethod("CreateTinInvTaskRcComplete", new Type[] { typeof(CreateInventoryTaskRcQuery) }, null)(Client, arguments);
            }

            /// <inheritdoc />
            public Task<HttpResponseMessage> GetInventoryById(int id, string nodeName, string userName) {
                // The three arguments go in the order id, nodeName, userName, matching {int,
                // string, string}. Because the two strings have the same type, swapping nodeName
                // and userName would still pass the lookup but would send each value in the
                // other's place.
                var arguments = new object[] { id, nodeName, userName };
                return (Task<HttpResponseMessage>)requestBuilder.BuildRestResultFuncForMethod("GetInventoryById", new Type[] { typeof(int), typeof(string), typeof(string) }, null)(Client, arguments);
            }

            /// <inheritdoc />
            public Task<HttpResponseMessage> GetInventoryRCById(int id, string nodeName) {
                var arguments = new object[] { id, nodeName };
                return (Task<HttpResponseMessage>)requestBuilder.BuildRestResultFuncForMethod("GetInventoryRCById", new Type[] { typeof(int), typeof(string) }, null)(Client, arguments);
            }

            /// <inheritdoc />
            public Task<HttpResponseMessage> GetTinInventoryCountsById(int id, string nodeName, int? LocationId) {
                // LocationId is a nullable int. With a value such as 12, the array holds a boxed
                // int 12; without a value, boxing yields null, so the third element is null rather
                // than 0.
                var arguments = new object[] { id, nodeName, LocationId };
                // typeof(int?) is Nullable<int>, which is a different type from typeof(int), so
                // this entry must stay nullable to match the interface parameter.
                return (Task<HttpResponseMessage>)requestBuilder.BuildRestResultFuncForMethod("GetTinInventoryCountsById", new Type[] { typeof(int), typeof(string), typeof(int?) }, null)(Client, arguments);
            }

            /// <inheritdoc />
            public Task<HttpResponseMessage> GetTinInventoryTaskLinesById(int id, string nodeName) {
                var arguments = new object[] { id, nodeName };
                return (Task<HttpResponseMessage>)requestBuilder.BuildRestResultFuncForMethod("GetTinInventoryTaskLinesById", new Type[] { typeof(int), typeof(string) }, null)(Client, arguments);
            }

            /// <inheritdoc />
            public Task<HttpResponseMessage> GetInvTaskNextLineById(int id, InvTaskDto filter) {
                // This method mixes a value parameter and an object parameter: the id is boxed
                // into slot zero and the filter DTO reference goes into slot one.
                var arguments = new object[] { id, filter };
                return (Task<HttpResponseMessage>)requestBuilder.BuildRestResultFuncForMethod("GetInvTaskNextLineById", new Type[] { typeof(int), typeof(InvTaskDto) }, null)(Client, arguments);
            }

            /// <inheritdoc />
            public Task<HttpResponseMessage> GetInvTaskPreviousLineById(int id, InvTaskDto filter) {
                var arguments = new object[] { id, filter };
                // It has the same {int, InvTaskDto} signature as GetInvTaskNextLineById, so the
                // name string alone chooses between the two endpoints.
                return (Task<HttpResponseMessage>)requestBuilder.BuildRestResultFuncForMethod("GetInvTaskPreviousLineById", new Type[] { typeof(int), typeof(InvTaskDto) }, null)(Client, arguments);
            }

            /// <inheritdoc />
            public Task<HttpResponseMessage> GetInventoryItemsByCodeVo(InvItemsDto filter) {
                var arguments = new object[] { filter };
                return (Task<HttpResponseMessage>)requestBuilder.BuildRestResultFuncForMethod("GetInventoryItemsByCodeVo", new Type[] { typeof(InvItemsDto) }, null)(Client, arguments);
            }

            /// <inheritdoc />
            public Task<HttpResponseMessage> GetVinInventoryTaskCountDetailById(int id, string nodeName, int? LocationId) {
                // LocationId is handled the same way as in GetTinInventoryCountsById: a missing
                // location becomes a null element, not zero.
                var arguments = new object[] { id, nodeName, LocationId };
                return (Task<HttpResponseMessage>)requestBuilder.BuildRestResultFuncForMethod("GetVinInventoryTaskCountDetailById", new Type[] { typeof(int), typeof(string), typeof(int?) }, null)(Client, arguments);
            }

            /// <inheritdoc />
            public Task<HttpResponseMessage> DeleteInventoryCount(DeleteInventoryCount filter) {
                var arguments = new object[] { filter };
                // The parameter type has the same name as the method. typeof names that type,
                // while the string names the interface method, and the lookup needs both.
                return (Task<HttpResponseMessage>)requestBuilder.BuildRestResultFuncForMethod("DeleteInventoryCount", new Type[] { typeof(DeleteInventoryCount) }, null)(Client, arguments);
            }

            /// <inheritdoc />
            public Task<HttpResponseMessage> GetItemVo5(VmtItemVo5Dto filter) {
                var arguments = new object[] { filter };
                return (Task<HttpResponseMessage>)requestBuilder.BuildRestResultFuncForMethod("GetItemVo5", new Type[] { typeof(VmtItemVo5Dto) }, null)(Client, arguments);
            }

            /// <inheritdoc />
            public Task<HttpResponseMessage> SetInventoryTaskLineEmpty(SetInventoryLineEmptyDto filter) {
                var arguments = new object[] { filter };
                return (Task<HttpResponseMessage>)requestBuilder.BuildRestResultFuncForMethod("SetInventoryTaskLineEmpty", new Type[] { typeof(SetInventoryLineEmptyDto) }, null)(Client, arguments);
            }

            /// <inheritdoc />
            public Task<HttpResponseMessage> GetVinInventoryTaskRcVo1ById(int id, string nodeName) {
                var arguments = new object[] { id, nodeName };
                return (Task<HttpResponseMessage>)requestBuilder.BuildRestResultFuncForMethod("GetVinInventoryTaskRcVo1ById", new Type[] { typeof(int), typeof(string) }, null)(Client, arguments);
            }

            /// <inheritdoc />
            public Task<HttpResponseMessage> GetTinLpnByCode(TinInventoryDto query) {
                // TinInventoryDto is the parameter of four endpoints in this class:
                // GetTinLpnByCode, GetTinLpnItems, FunctionsGetTinLpn and GetIdByLpnCode. Each
                // keeps its own name string, and that string decides which route the same DTO type
                // is sent to.
                var arguments = new object[] { query };
                return (Task<HttpResponseMessage>)requestBuilder.BuildRestResultFuncForMethod("GetTinLpnByCode", new Type[] { typeof(TinInventoryDto) }, null)(Client, arguments);
            }

            /// <inheritdoc />
            public Task<HttpResponseMessage> GetPickingById(int id, string nodeName) {
                var arguments = new object[] { id, nodeName };
                return (Task<HttpResponseMessage>)requestBuilder.BuildRestResultFuncForMethod("GetPickingById", new Type[] { typeof(int), typeof(string) }, null)(Client, arguments);
            }

            /// <inheritdoc />
            public Task<HttpResponseMessage> GetPickingCurrentLine(int id, string nodeName, int? currentId) {
                // When currentId has no value, the third element of the array is null; when it has
                // one, it holds a boxed int.
                var arguments = new object[] { id, nodeName, currentId };
                return (Task<HttpResponseMessage>)requestBuilder.BuildRestResultFuncForMethod("GetPickingCurrentLine", new Type[] { typeof(int), typeof(string), typeof(int?) }, null)(Client, arguments);
            }

            /// <inheritdoc />
            public Task<HttpResponseMessage> GetNextPickingOrderLineById(int id, string nodeName, string userName) {
                var arguments = new object[] { id, nodeName, userName };
                // The layout matches GetInventoryById: nodeName and userName are both strings, so
                // only their position keeps them apart.
                return (Task<HttpResponseMessage>)requestBuilder.BuildRestResultFuncForMethod("GetNextPickingOrderLineById", new Type[] { typeof(int), typeof(string), typeof(string) }, null)(Client, arguments);
            }

            /// <inheritdoc />
            public Task<HttpResponseMessage> GetPreviusPickingOrderlineById(int id, string nodeName, string userName) {
                var arguments = new object[] { id, nodeName, userName };
                // The name string keeps the interface member's spelling exactly; any other
                // spelling would not be found by the lookup.
                return (Task<HttpResponseMessage>)requestBuilder.BuildRestResultFuncForMethod("GetPreviusPickingOrderlineById", new Type[] { typeof(int), typeof(string), typeof(string) }, null)(Client, arguments);
            }

            /// <inheritdoc />
            public Task<HttpResponseMessage> GetItemUom(TmtItemUomDto query) {
                var arguments = new object[] { query };
                return (Task<HttpResponseMessage>)requestBuilder.BuildRestResultFuncForMethod("GetItemUom", new Type[] { typeof(TmtItemUomDto) }, null)(Client, arguments);
            }

            /// <inheritdoc />
            public Task<HttpResponseMessage> GetListItemsUomsbyId(TmtItemUomsDto query) {
                var arguments = new object[] { query };
                return (Task<HttpResponseMessage>)requestBuilder.BuildRestResultFuncForMethod("GetListItemsUomsbyId", new Type[] { typeof(TmtItemUomsDto) }, null)(Client, arguments);
            }

            /// <inheritdoc />
            public Task<HttpResponseMessage> CreatePickingOrderline(CreatePickingOrderLineDto query) {
                var arguments = new object[] { query };
                return (Task<HttpResponseMessage>)requestBuilder.BuildRestResultFuncForMethod("CreatePickingOrderline", new Type[] { typeof(CreatePickingOrderLineDto) }, null)(Client, arguments);
            }

            /// <inheritdoc />
            public Task<HttpResponseMessage> SetPickingOrderLine(SetPickingOrderLineDto filter) {
                var arguments = new object[] { filter };
                return (Task<HttpResponseMessage>)requestBuilder.BuildRestResultFuncForMethod("SetPickingOrderLine", new Type[] { typeof(SetPickingOrderLineDto) }, null)(Client, arguments);
            }

            /// <inheritdoc />
            public Task<HttpResponseMessage> ClosePickingTaskContainer(ClosePickingTaskContainerDto filter) {
                var arguments = new object[] { filter };
                return (Task<HttpResponseMessage>)requestBuilder.BuildRestResultFuncForMethod("ClosePickingTaskContainer", new Type[] { typeof(ClosePickingTaskContainerDto) }, null)(Client, arguments);
            }

            /// <inheritdoc />
            public Task<HttpResponseMessage> GetVobPickingTaskLpnsVo6ByCriteria(VobPickingTaskLpnsDto filter) {
                var arguments = new object[] { filter };
                return (Task<HttpResponseMessage>)requestBuilder.BuildRestResultFuncForMethod("GetVobPickingTaskLpnsVo6ByCriteria", new Type[] { typeof(VobPickingTaskLpnsDto) }, null)(Client, arguments);
            }

            /// <inheritdoc />
            public Task<HttpResponseMessage> GetVobOutById(int id, VobOutboundDto query) {
                // The builder is given {int, VobOutboundDto}, so the id stays in slot zero and the
                // query DTO in slot one, the same order as the array.
                var arguments = new object[] { id, query };
                return (Task<HttpResponseMessage>)requestBuilder.BuildRestResultFuncForMethod("GetVobOutById", new Type[] { typeof(int), typeof(VobOutboundDto) }, null)(Client, arguments);
            }

            /// <inheritdoc />
            public Task<HttpResponseMessage> GetTinOutBoundLpnByPLCode(TinOutBoundDto query) {
                var arguments = new object[] { query };
                return (Task<HttpResponseMessage>)requestBuilder.BuildRestResultFuncForMethod("GetTinOutBoundLpnByPLCode", new Type[] { typeof(TinOutBoundDto) }, null)(Client, arguments);
            }

            /// <inheritdoc />
            public Task<HttpResponseMessage> CreateOutboundOrderLine(CreateOutBoundOrderLine2Dto query) {
                var arguments = new object[] { query };
                // The method name and the DTO type name differ in wording and case. Only the
                // method string and the exact DTO type take part in the lookup.
                return (Task<HttpResponseMessage>)requestBuilder.BuildRestResultFuncForMethod("CreateOutboundOrderLine", new Type[] { typeof(CreateOutBoundOrderLine2Dto) }, null)(Client, arguments);
            }

            /// <inheritdoc />
            public Task<HttpResponseMessage> CompleteTask(TmtTasksCompleteDto query) {
                var arguments = new object[] { query };
                return (Task<HttpResponseMessage>)requestBuilder.BuildRestResultFuncForMethod("CompleteTask", new Type[] { typeof(TmtTasksCompleteDto) }, null)(Client, arguments);
            }

            /// <inheritdoc />
            public Task<HttpResponseMessage> GetTinLpnItems(TinInventoryDto query) {
                var arguments = new object[] { query };
                // This is the second endpoint that takes TinInventoryDto. It resolves separately
                // from GetTinLpnByCode because its name string differs.
                return (Task<HttpResponseMessage>)requestBuilder.BuildRestResultFuncForMethod("GetTinLpnItems", new Type[] { typeof(TinInventoryDto) }, null)(Client, arguments);
            }

            /// <inheritdoc />
            public Task<HttpResponseMessage> GetTinItemsByLocation(TinLocationInventoryDto query) {
                var arguments = new object[] { query };
                return (Task<HttpResponseMessage>)requestBuilder.BuildRestResultFuncForMethod("GetTinItemsByLocation", new Type[] { typeof(TinLocationInventoryDto) }, null)(Client, arguments);
            }

            /// <inheritdoc />
            public Task<HttpResponseMessage> GetTinItemsByCriteria(TinInventoryBySerialDto query) {
                var arguments = new object[] { query };
                return (Task<HttpResponseMessage>)requestBuilder.BuildRestResultFuncForMethod("GetTinItemsByCriteria", new Type[] { typeof(TinInventoryBySerialDto) }, null)(Client, arguments);
            }

            /// <inheritdoc />
            public Task<HttpResponseMessage> GetVibInboundOrder(VinInboundOrderDto query) {
                var arguments = new object[] { query };
                return (Task<HttpResponseMessage>)requestBuilder.BuildRestResultFuncForMethod("GetVibInboundOrder", new Type[] { typeof(VinInboundOrderDto) }, null)(Client, arguments);
            }

            /// <inheritdoc />
            public Task<HttpResponseMessage> GetVibInboundOrdersVo1Criteria2(VinInboundOrderDto query) {
                var arguments = new object[] { query };
                // This method takes VinInboundOrderDto just like GetVibInboundOrder, so the same
                // DTO type goes to one of two endpoints depending only on the name string.
                return (Task<HttpResponseMessage>)requestBuilder.BuildRestResultFuncForMethod("GetVibInboundOrdersVo1Criteria2", new Type[] { typeof(VinInboundOrderDto) }, null)(Client, arguments);
            }

            /// <inheritdoc />
            public Task<HttpResponseMessage> GetProviderCriteria(VmtProvidersVo1Dto query) {
                var arguments = new object[] { query };
                return (Task<HttpResponseMessage>)requestBuilder.BuildRestResultFuncForMethod("GetProviderCriteria", new Type[] { typeof(VmtProvidersVo1Dto) }, null)(Client, arguments);
            }

            /// <inheritdoc />
            public Task<HttpResponseMessage> GetPickingTasksById(int id, string nodeName) {
                var arguments = new object[] { id, nodeName };
                // It has the same (int, string) signature as GetPickingById and
                // GetPickingTaskLinesById, so each of them is told apart only by its name string.
                return (Task<HttpResponseMessage>)requestBuilder.BuildRestResultFuncForMethod("GetPickingTasksById", new Type[] { typeof(int), typeof(string) }, null)(Client, arguments);
            }

            /// <inheritdoc />
            public Task<HttpResponseMessage> GetPickingTaskLinesById(int id, string nodeName) {
                var arguments = new object[] { id, nodeName };
                return (Task<HttpResponseMessage>)requestBuilder.BuildRestResultFuncForMethod("GetPickingTaskLinesById", new Type[] { typeof(int), typeof(string) }, null)(Client, arguments);
            }

            /// <inheritdoc />
            public Task<HttpResponseMessage> GetPickingTaskLinesByLocation(TobPickingTasklinesDto filter) {
                var arguments = new object[] { filter };
                return (Task<HttpResponseMessage>)requestBuilder.BuildRestResultFuncForMethod("GetPickingTaskLinesByLocation", new Type[] { typeof(TobPickingTasklinesDto) }, null)(Client, arguments);
            }

            /// <inheritdoc />
            public Task<HttpResponseMessage> FunctionsUpdateLocation(UpdateTaskLocationQuery query) {
                var arguments = new object[] { query };
                // This is the counterpart of PutawayTaskLocation with the same
                // UpdateTaskLocationQuery parameter. Both use the one shared client and differ
                // only in the endpoint the name string selects.
                return (Task<HttpResponseMessage>)requestBuilder.BuildRestResultFuncForMethod("FunctionsUpdateLocation", new Type[] { typeof(UpdateTaskLocationQuery) }, null)(Client, arguments);
            }

            /// <inheritdoc />
            public Task<HttpResponseMessage> FunctionsConfirmLocation(ConfirmPutawayQuery query) {
                var arguments = new object[] { query };
                // This is the counterpart of ConfirmPutaway with the same parameter type, resolved
                // to its own endpoint by name.
                return (Task<HttpResponseMessage>)requestBuilder.BuildRestResultFuncForMethod("FunctionsConfirmLocation", new Type[] { typeof(ConfirmPutawayQuery) }, null)(Client, arguments);
            }

            /// <inheritdoc />
            public Task<HttpResponseMessage> FunctionsTaskResume(Dalvodex.Api.Entity.Common.Models.Entities.Functions.DTO.ResumeDto query) {
                var arguments = new object[] { query };
                // The Functions.DTO types are written with their full names because that namespace
                // is not among the using directives. The typeof must name the same type that the
                // interface declares.
                return (Task<HttpResponseMessage>)requestBuilder.BuildRestResultFuncForMethod("FunctionsTaskResume", new Type[] { typeof(Dalvodex.Api.Entity.Common.Models.Entities.Functions.DTO.ResumeDto) }, null)(Client, arguments);
            }

            /// <inheritdoc />
            public Task<HttpResponseMessage> FunctionsGetTinLpn(TinInventoryDto query) {
                var arguments = new object[] { query };
                // This is the third TinInventoryDto endpoint, kept apart from the other three by
                // its name string.
                return (Task<HttpResponseMessage>)requestBuilder.BuildRestResultFuncForMethod("FunctionsGetTinLpn", new Type[] { typeof(TinInventoryDto) }, null)(Client, arguments);
            }

            /// <inheritdoc />
            public Task<HttpResponseMessage> FunctionsReassingLocation(Dalvodex.Api.Entity.Common.Models.Entities.Functions.DTO.ReassingDto query) {
                var arguments = new object[] { query };
                // The name string keeps the interface member's spelling as it stands, since the
                // lookup compares it exactly.
                return (Task<HttpResponseMessage>)requestBuilder.BuildRestResultFuncForMethod("FunctionsReassingLocation", new Type[] { typeof(Dalvodex.Api.Entity.Common.Models.Entities.Functions.DTO.ReassingDto) }, null)(Client, arguments);
            }

            /// <inheritdoc />
            public Task<HttpResponseMessage> FunctionsGetUserTasks(Dalvodex.Api.Entity.Common.Models.Entities.Functions.DTO.VmtTasksVo1Dto query) {
                var arguments = new object[] { query };
                // This does not take the same parameter type as GetUserTasks: it takes the
                // Functions.DTO VmtTasksVo1Dto, so the two methods differ in both name and
                // signature.
                return (Task<HttpResponseMessage>)requestBuilder.BuildRestResultFuncForMethod("FunctionsGetUserTasks", new Type[] { typeof(Dalvodex.Api.Entity.Common.Models.Entities.Functions.DTO.VmtTasksVo1Dto) }, null)(Client, arguments);
            }

            /// <inheritdoc />
            public Task<HttpResponseMessage> FunctionsGetPutawayById(int id, string nodeName) {
                var arguments = new object[] { id, nodeName };
                return (Task<HttpResponseMessage>)requestBuilder.BuildRestResultFuncForMethod("FunctionsGetPutawayById", new Type[] { typeof(int), typeof(string) }, null)(Client, arguments);
            }

            /// <inheritdoc />
            public Task<HttpResponseMessage> FunctionsRelocate(Dalvodex.Api.Entity.Common.Models.Entities.Functions.DTO.RelocateDto relocate) {
                var arguments = new object[] { relocate };
                return (Task<HttpResponseMessage>)requestBuilder.BuildRestResultFuncForMethod("FunctionsRelocate", new Type[] { typeof(Dalvodex.Api.Entity.Common.Models.Entities.Functions.DTO.RelocateDto) }, null)(Client, arguments);
            }

            /// <inheritdoc />
            public Task<HttpResponseMessage> QueryFunctionsRelocate(Dalvodex.Api.Entity.Common.Models.Entities.Functions.DTO.RelocateLpnsDto relocate) {
                var arguments = new object[] { relocate };
                // The parameter is named relocate here too, but its type is RelocateLpnsDto, not
                // the RelocateDto of FunctionsRelocate. The lookup goes by this type.
                return (Task<HttpResponseMessage>)requestBuilder.BuildRestResultFuncForMethod("QueryFunctionsRelocate", new Type[] { typeof(Dalvodex.Api.Entity.Common.Models.Entities.Functions.DTO.RelocateLpnsDto) }, null)(Client, arguments);
            }

            /// <inheritdoc />
            public Task<HttpResponseMessage> FunctionTransfer(Dalvodex.Api.Entity.Common.Models.Entities.Functions.DTO.TransferDto relocate) {
                var arguments = new object[] { relocate };
                // The parameter is named relocate but its type is TransferDto. Only the type in
                // the Type list matters to the lookup; this method's parameter name plays no part.
                return (Task<HttpResponseMessage>)requestBuilder.BuildRestResultFuncForMethod("FunctionTransfer", new Type[] { typeof(Dalvodex.Api.Entity.Common.Models.Entities.Functions.DTO.TransferDto) }, null)(Client, arguments);
            }

            /// <inheritdoc />
            public Task<HttpResponseMessage> GetIdByLpnCode(TinInventoryDto query) {
                var arguments = new object[] { query };
                // This is the fourth TinInventoryDto endpoint. Sending the same DTO here instead
                // of to GetTinLpnByCode reaches a different route only because the name differs.
                return (Task<HttpResponseMessage>)requestBuilder.BuildRestResultFuncForMethod("GetIdByLpnCode", new Type[] { typeof(TinInventoryDto) }, null)(Client, arguments);
            }

            /// <inheritdoc />
            public Task<HttpResponseMessage> CreateInboundOrder(Dalvodex.Api.Entity.Common.Models.Entities.Functions.DTO.CreateInboundOrderDto query) {
                var arguments = new object[] { query };
                return (Task<HttpResponseMessage>)requestBuilder.BuildRestResultFuncForMethod("CreateInboundOrder", new Type[] { typeof(Dalvodex.Api.Entity.Common.Models.Entities.Functions.DTO.CreateInboundOrderDto) }, null)(Client, arguments);
            }

            /// <inheritdoc />
            public Task<HttpResponseMessage> ProcessPickingLine2(Dalvodex.Api.Entity.Common.Models.Entities.Functions.DTO.ProcessPickingLineDto query) {
                var arguments = new object[] { query };
                return (Task<HttpResponseMessage>)requestBuilder.BuildRestResultFuncForMethod("ProcessPickingLine2", new Type[] { typeof(Dalvodex.Api.Entity.Common.Models.Entities.Functions.DTO.ProcessPickingLineDto) }, null)(Client, arguments);
            }

            /// <inheritdoc />
            public Task<HttpResponseMessage> ProcessPickingLine3(Dalvodex.Api.Entity.Common.Models.Entities.Functions.DTO.ProcessPickingLineDto query) {
                var arguments = new object[] { query };
                // This method has the same ProcessPickingLineDto parameter as ProcessPickingLine2,
                // so the numbered name string is what picks between the two endpoints.
                return (Task<HttpResponseMessage>)requestBuilder.BuildRestResultFuncForMethod("ProcessPickingLine3", new Type[] { typeof(Dalvodex.Api.Entity.Common.Models.Entities.Functions.DTO.ProcessPickingLineDto) }, null)(Client, arguments);
            }

            /// <inheritdoc />
            public Task<HttpResponseMessage> ProcessPickingLine4(Dalvodex.Api.Entity.Common.Models.Entities.Functions.DTO.ProcessPickingLineBalancesDto query) {
                var arguments = new object[] { query };
                // Unlike versions 2 and 3, this one takes ProcessPickingLineBalancesDto, so its
                // Type entry and its argument must be that type, not ProcessPickingLineDto.
                return (Task<HttpResponseMessage>)requestBuilder.BuildRestResultFuncForMethod("ProcessPickingLine4", new Type[] { typeof(Dalvodex.Api.Entity.Common.Models.Entities.Functions.DTO.ProcessPickingLineBalancesDto) }, null)(Client, arguments);
            }
        }
    }
}
