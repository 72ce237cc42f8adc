/*
 * Registers an Android effect that removes the native background of the control it attaches to.
 */
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using AView = Android.Views.View;

[assembly: ResolutionGroupName("Chattor")]
[assembly: ExportEffect(typeof(Chattor.Droid.Effects.BorderlessEntryEffect), "BorderlessEntryEffect")]

namespace Chattor.Droid.Effects
{
    /// <summary>
    /// Xamarin.Forms resolves this effect as "Chattor.BorderlessEntryEffect", joining the
    /// assembly's group name and export id.
    /// </summary>
    public class BorderlessEntryEffect : PlatformEffect
    {
        protected override void OnAttached()
        {
            // Nulling the native background removes the underline; detaching doesn't restore it.
            Control.Background = null;
        }

        protected override void OnDetached()
        {

        }
    }
}
