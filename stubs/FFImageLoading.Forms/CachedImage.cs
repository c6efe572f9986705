// Stand-in for FFImageLoading's CachedImage (Xamarin.FFImageLoading.Forms is not served by the
// registry here): Dalvodex's XAML uses it only with Source and layout options, so a plain
// Xamarin.Forms Image serves; there is no image cache.
using Xamarin.Forms;

namespace FFImageLoading.Forms
{
    public class CachedImage : Image
    {
    }
}
