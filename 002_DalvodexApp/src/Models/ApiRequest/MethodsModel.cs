namespace Dalvodex.App.Models.ApiRequest
{
    /// <summary>
    /// HTTP verbs of the legacy services.
    /// </summary>
    public static class HTTPTypeMethodsModel
    {
        public const string Get = "GET";
        public const string Post = "POST";
    }

    /// <summary>
    /// Routes of the sign-in calls, relative to GlobalSetting.Servidor.
    /// </summary>
    public static class SecurityMethodsModel
    {
        public const string GetNodesMethod = "api/GetNodes";
        public const string LoginMethod = "api/Login";
        public const string RefreshTokenMethod = "api/RefreshToken";
        public const string GetResponseMethod = "api/GetResponse";
    }

    /// <summary>
    /// Routes of the task calls, relative to GlobalSetting.Servidor; {0} and {1} are filled by the
    /// caller.
    /// </summary>
    public static class TasksMethodsModel
    {
        public const string CloseInboundTaskMethod = "api/CloseInboundTask";
        public const string CreateInboundLineMethod = "api/CreateInboundLine";
        public const string SetTaskStateMethod = "api/SetTaskState";
        public const string GetVinLpnsVo6Method = "api/GetVinLpnsVo6";
        public const string GetTaskStatesMethod = "api/GetTaskStates";
        public const string GetQAStatesByOwnerMethod = "api/GetQAStatesByOwner/{0}?node={1}";
        public const string GetLpnNextCodeMethod = "api/GetLpnNextCode?node={0}";
        public const string GetInboundOrderlinesMethod = "api/GetInboundOrderlines/{0}?node={1}";
        public const string GetInboundOrderlineDetailMethod = "api/GetInboundOrderlineDetail";
        public const string GetVlyLocationsMethod = "api/GetVlyLocations";
        public const string GetIteminboundWorksMethod = "api/GetIteminboundWorks";
        public const string GetUserTasksMethod = "api/GetUserTasks";
    }
}
