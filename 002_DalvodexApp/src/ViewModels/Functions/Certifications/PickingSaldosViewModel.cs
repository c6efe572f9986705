namespace Dalvodex.App.ViewModels.Functions.Certifications
{
    /// <summary>
    /// Lectura de saldos en telefono; todo el trabajo esta en PickingSaldosBaseViewModel.
    /// </summary>
    public class PickingSaldosViewModel : PickingSaldosBaseViewModel
    {
    }
}
