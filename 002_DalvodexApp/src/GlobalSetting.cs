using Dalvodex.Api.Entity.Common.Models.Entities.Security.Access;
using Dalvodex.Api.Entity.Common.Models.Entities.Security.Tasks;
using Dalvodex.Api.Entity.Common.Models.Entities.Settings;
using Dalvodex.Api.Entity.Common.Models.Entities.Tasks;
using Dalvodex.App.ViewModels.Tasks;
using Dalvodex.App.ViewModels.Tasks.Templates;
using System;
using System.Collections.Generic;

namespace Dalvodex.App
{
    /// <summary>
    /// Settings of the app and the state of the session, shared by every screen.
    /// </summary>
    public class GlobalSetting
    {
        public static string Version = "1.0";

        /// <summary>
        /// Base address of the Dalvodex API, ending in "/". The environment variable
        /// DALVODEX_SERVER points it elsewhere; by default it is the API stand-in on this machine.
        /// </summary>
        public static string Servidor = Environment.GetEnvironmentVariable("DALVODEX_SERVER") ?? "http://127.0.0.1:5080/";

        public static string ContentTypeJson = "application/json";

        /// <summary>
        /// Timeout of the API calls, in milliseconds.
        /// </summary>
        public static int TimeOut = 30000;

        /// <summary>
        /// Column of the item's second SKU in the pipe-separated item rows.
        /// </summary>
        public static int InventoryStructure_MAI_SKU2 = 3;

        private static GlobalSetting instance;

        public static GlobalSetting GetInstance()
        {
            return instance ??= new GlobalSetting();
        }

        public LoginModel Login { get; set; } = new LoginModel();
        public TaskTemplateViewModel Task { get; set; } = new TaskTemplateViewModel();
        public List<TaskTemplateViewModel> Tasks { get; set; } = new List<TaskTemplateViewModel>();
        public List<VibInboundOrderlinesVo1> InboundOrderlinesList { get; set; } = new List<VibInboundOrderlinesVo1>();
        public VibInboundOrderlinesVo1 InboundOrderlines { get; set; } = new VibInboundOrderlinesVo1();
        public List<VibInboundOrderlinesVo1> InboundOrderLines { get; set; } = new List<VibInboundOrderlinesVo1>();
        public List<SerialNumber> TaskSerialNumbers { get; set; } = new List<SerialNumber>();
        public List<SerialNumber> TaskSerialNumbersPicking { get; set; } = new List<SerialNumber>();
        public List<VmtmFeatureOwnerDepot> ConfigsAdmin { get; set; } = new List<VmtmFeatureOwnerDepot>();
        public double ResultCalculate { get; set; }
        public string UbicationPickingSaldos { get; set; }
        public List<string> PlId { get; set; } = new List<string>();
        public bool State { get; set; }
        public List<TobPickingTask> Vo3bPickingTaskHelper { get; set; } = new List<TobPickingTask>();
        public List<VobPickingTasklineVo2> Vo2bPickingTaskHelper { get; set; } = new List<VobPickingTasklineVo2>();
    }
}
