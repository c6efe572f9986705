namespace Dalvodex.App.ViewModels.Functions.Certifications
{
    /// <summary>
    /// Lectura de saldos en tableta (tres columnas); todo el trabajo esta en PickingSaldosBaseViewModel.
    /// </summary>
    public class PickingSaldosTabletViewModel : PickingSaldosBaseViewModel
    {
    }
}
