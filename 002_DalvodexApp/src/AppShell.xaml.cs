/*
 * Provides the application's Shell: it maps route names to page types for Shell navigation, shows
 * the app version, and handles logging out. Logout can start from the bound ExecuteLogout command
 * or from a "CloseSesion" message sent by any BaseViewModel. Both paths reach CloseSesion, which
 * resets the shared GlobalSetting instance, removes everything in SecureStorage and then navigates
 * to the login route. Routes and the message subscription are set up once per shell instance in
 * the constructor.
 */
using Dalvodex.Api.Entity.Common.Models.Entities.Security.Tasks;
using Dalvodex.App.ViewModels.Tasks;
using Dalvodex.App.ViewModels.Tasks.Templates;
using Dalvodex.App.Views.ConfigAdmin;
using Dalvodex.App.Views.Functions;
using Dalvodex.App.Views.Functions.Certifications;
using Dalvodex.App.Views.Functions.InpRequest;
using Dalvodex.App.Views.Login;
using Dalvodex.App.Views.Popups;
using Dalvodex.App.Views.Queries;
using Dalvodex.App.Views.Tasks;
using Dalvodex.App.Views.Tasks.Inventory;
using Dalvodex.App.Views.Tasks.Picking;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Dalvodex.App
{
    public partial class AppShell : Shell
    {
        public AppShell()
        {
            InitializeComponent();

            // Each registration lets GoToAsync push that page by name even though it is not
            // declared in the Shell's visual hierarchy. A page can only be reached this way if the
            // string passed to GoToAsync matches the name registered here.
            Routing.RegisterRoute("locatepage", typeof(LocatePage));
            Routing.RegisterRoute("TasksPage", typeof(TasksPage));
            Routing.RegisterRoute("TaskOptionsPopup", typeof(TaskOptionsPopup));
            Routing.RegisterRoute("InboundTaskDetailPage", typeof(InboundTaskDetailPage));
            Routing.RegisterRoute("SerialNumbersPage", typeof(SerialNumbersPage));
            Routing.RegisterRoute("SerialImeiNumbersPage", typeof(SerialImeiNumbersPage));
            Routing.RegisterRoute("CodeReadingInboundPage", typeof(CodeReadingInboundPage));
            Routing.RegisterRoute("TaskSkuPage", typeof(TaskSkuPage));
            Routing.RegisterRoute("PickingTaskPage", typeof(PickingTaskPage));
            Routing.RegisterRoute("PickingTaskDetailPage", typeof(PickingTaskDetailPage));
            Routing.RegisterRoute("PickingTaskTabbedPage", typeof(PickingTaskTabbedPage));
            Routing.RegisterRoute("CurrentLinePickingTaskPage", typeof(CurrentLinePickingTaskPage));
            Routing.RegisterRoute("ListPickingTasksPage", typeof(ListPickingTasksPage));
            Routing.RegisterRoute("InventoryRecountTaskPage", typeof(InventoryRecountTaskPage));
            Routing.RegisterRoute("InventoryTaskPage", typeof(InventoryTaskPage));
            Routing.RegisterRoute("PutawayTaskPage", typeof(PutawayTaskPage));
            Routing.RegisterRoute("OutboundTaskPage", typeof(OutboundTaskPage));
            Routing.RegisterRoute("DetailPutawayTaskPage", typeof(DetailPutawayTaskPage));
            Routing.RegisterRoute("ChangeMaterialPage", typeof(ChangeMaterialPage));
            Routing.RegisterRoute("AddInventoryPage", typeof(AddInventoryPage));
            Routing.RegisterRoute("CodeReadingInventoryPage", typeof(CodeReadingInventoryPage));
            Routing.RegisterRoute("ListUbicationsInventoryPage", typeof(ListUbicationsInventoryPage));
            Routing.RegisterRoute("CountUbicationInventoryPage", typeof(CountUbicationInventoryPage));
            Routing.RegisterRoute("ChangeLpnPickingPage", typeof(ChangeLpnPickingPage));
            Routing.RegisterRoute("CodeReadingPickingPage", typeof(CodeReadingPickingPage));
            Routing.RegisterRoute("ReAsignPickingPage", typeof(ReAsignPickingPage));
            Routing.RegisterRoute("SerialNumbersPickingPage", typeof(SerialNumbersPickingPage));
            Routing.RegisterRoute("QueriesPage", typeof(QueriesPage));
            Routing.RegisterRoute("QueryLocationPage", typeof(QueryLocationPage));
            Routing.RegisterRoute("QueryLpnPage", typeof(QueryLpnPage));
            Routing.RegisterRoute("QuerySerialAndReferencePage", typeof(QuerySerialAndReferencePage));
            Routing.RegisterRoute("QueryRelocatePage", typeof(QueryRelocatePage));
            Routing.RegisterRoute("QueryTransferPage", typeof(QueryTransferPage));
            Routing.RegisterRoute("FunctionsPage", typeof(FunctionsPage));
            Routing.RegisterRoute("FunctionRelocatePage", typeof(FunctionRelocatePage));
            Routing.RegisterRoute("FunctionTransfersPage", typeof(FunctionTransfersPage));
            Routing.RegisterRoute("FunctionRTAPage", typeof(FunctionRTAPage));
            Routing.RegisterRoute("FunctionEnlistmentPage", typeof(FunctionEnlistmentPage));
            Routing.RegisterRoute("FunctionInpRequestPage", typeof(FunctionInpRequestPage));
            Routing.RegisterRoute("FunctionOrderPage", typeof(FunctionOrderPage));
            Routing.RegisterRoute("FunctionAddInpReqPage", typeof(FunctionAddInpReqPage));
            Routing.RegisterRoute("FunctionSearchProviderPage", typeof(FunctionSearchProviderPage));
            Routing.RegisterRoute("FunctionCertificationsPage", typeof(FunctionCertificationsPage));
            Routing.RegisterRoute("FunctionCertificationsOutputPage", typeof(FunctionCertificationsOutputPage));
            Routing.RegisterRoute("CalculatorPage", typeof(CalculatorPage));
            Routing.RegisterRoute("BoxAuditPage", typeof(BoxAuditPage));
            Routing.RegisterRoute("PickingSaldosPage", typeof(PickingSaldosPage));
            Routing.RegisterRoute("PickingSaldosTabletPage", typeof(PickingSaldosTabletPage));
            Routing.RegisterRoute("ConfigAdminPage", typeof(ConfigAdminPage));
            Routing.RegisterRoute("LogInAdminPage", typeof(LogInAdminPage));

            // versionApp is an element named in the XAML, and it exists only after
            // InitializeComponent has run, so this assignment must stay below that call.
            versionApp.Text = GlobalSetting.Version;

            Routing.RegisterRoute("main/login", typeof(LoginPage));

            // Makes XAML bindings on the shell resolve against this class, which is how a bound
            // control can reach ExecuteLogout.
            BindingContext = this;
            // Runs last so that closing a session can only be triggered once the shell is fully
            // built.
            InitMessaginCenter();
        }

        private void InitMessaginCenter()
        {
            // Unsubscribe only affects this instance's own subscription. Calling it first means
            // that running this method again on the same shell does not stack handlers, so
            // CloseSesion cannot run twice for one message.
            MessagingCenter.Unsubscribe<Dalvodex.App.ViewModels.BaseViewModel>(this, "CloseSesion");

            // The sender may publish from a background thread, so the handler moves CloseSesion
            // onto the main thread before it clears state and navigates.
            MessagingCenter.Subscribe<Dalvodex.App.ViewModels.BaseViewModel>(this, "CloseSesion", (sender) =>
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    CloseSesion();
                });
            });
        }

        /// <summary>
        /// Each time this property is read, a new Command is created. That Command runs the same
        /// logout as the message path.
        /// </summary>
        public System.Windows.Input.ICommand ExecuteLogout => new Command(() =>
        {
            CloseSesion();
        });

        /// <summary>
        /// Método para cerrar sesión correctamente
        /// </summary>
        public async void CloseSesion()
        {
            //Se limpian las tareas
            var config = GlobalSetting.GetInstance();

            // Each cached value is replaced with a new empty instance instead of null. Code that
            // reads these properties after logout therefore sees empty lists and blank models
            // rather than null references.
            config.Tasks = new List<TaskTemplateViewModel>();
            config.Task = new TaskTemplateViewModel();
            config.InboundOrderlinesList = new List<VibInboundOrderlinesVo1>();
            config.InboundOrderlines = new VibInboundOrderlinesVo1();
            // Resetting the login model drops the in-memory credentials. SecureStorage, which is
            // cleared next, holds the persisted token separately.
            config.Login = new Api.Entity.Common.Models.Entities.Security.Access.LoginModel();
            config.TaskSerialNumbers = new List<SerialNumber>();

            //Se limna el token del login guardado
            SecureStorage.RemoveAll();

            // Navigation happens only after the in-memory state and stored data have been cleared,
            // so the login page starts with nothing left from the previous session. Because
            // CloseSesion is async void, callers cannot await this step and continue before
            // navigation completes.
            await GoToAsync("/login");
        }
    }
}
