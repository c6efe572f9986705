using Dalvodex.App.ViewModels.Functions.Certifications;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Dalvodex.App.Views.Functions.Certifications
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CalculatorPage : ContentPage
    {
        /// <summary>
        /// Calculadora de la auditoria de cajas: "=" deja el resultado en
        /// GlobalSetting.ResultCalculate y vuelve a la pantalla anterior.
        /// </summary>
        public CalculatorPage()
        {
            InitializeComponent();
            BindingContext = new CalculatorViewModel();
        }
    }
}
