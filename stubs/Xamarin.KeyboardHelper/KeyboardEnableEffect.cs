// Stand-in for Xamarin.KeyboardHelper's KeyboardEnableEffect (the package is not served by the
// registry here). Dalvodex adds it to its entries, with no properties set, in XAML
// (<effects:KeyboardEnableEffect />) and in code (entry.Effects.Add(new KeyboardEnableEffect())).
// On a phone it lets a scanner-driven entry keep the soft keyboard hidden; there is no soft
// keyboard here, so it is a routing effect with nothing behind it.
using Xamarin.Forms;

namespace Xamarin.KeyboardHelper
{
    public class KeyboardEnableEffect : RoutingEffect
    {
        public const string EffectId = "KeyboardHelper.KeyboardEnableEffect";

        public KeyboardEnableEffect() : base(EffectId)
        {
        }
    }
}
