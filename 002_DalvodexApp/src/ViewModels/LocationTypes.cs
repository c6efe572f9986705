namespace Dalvodex.App.ViewModels
{
    /// <summary>
    /// The kind of a location read on a screen: not known yet, or a platform (rack) location.
    /// </summary>
    public enum LocationTypes
    {
        Undefined,
        TlyPlatforms
    }
}
