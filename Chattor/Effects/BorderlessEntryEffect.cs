/*
 * Routing effect that Xamarin.Forms resolves to the platform effect registered under this id.
 */
using Xamarin.Forms;

namespace Chattor.Effects
{
    public class BorderlessEntryEffect:RoutingEffect
    {
        public BorderlessEntryEffect() : base("Chattor.BorderlessEntryEffect")
        {

        }
    }
}
