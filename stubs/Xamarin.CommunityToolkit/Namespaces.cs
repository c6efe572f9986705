// Stand-in for Xamarin.CommunityToolkit's other namespaces (the package is not served by the
// registry here): Dalvodex files import Xamarin.CommunityToolkit.Effects, .Helpers and
// .ObjectModel but use nothing from them, so each only needs to exist; an internal marker type
// makes it exist without adding API.
namespace Xamarin.CommunityToolkit.Effects
{
    internal static class NamespaceMarker
    {
    }
}

namespace Xamarin.CommunityToolkit.Helpers
{
    internal static class NamespaceMarker
    {
    }
}

namespace Xamarin.CommunityToolkit.ObjectModel
{
    internal static class NamespaceMarker
    {
    }
}
