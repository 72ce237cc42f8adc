/*
 * Shows two switches for chat-head settings, loads them from Configuration.Settings, writes each
 * change back, and keeps them consistent, since the new-message option requires chat heads to be
 * on.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Chattor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SettingsPage : ContentPage
    {
        public SettingsPage()
        {
            InitializeComponent();
            chatHeadsSwitch.IsToggled = Configuration.Settings.UseChatHeads;
            onlyOnNewMessageSwitch.IsToggled = Configuration.Settings.UseChatHeadsOnlyOnNewMessage;

            // Handlers are attached after the initial values are set, so opening the page writes
            // nothing back to settings.
            chatHeadsSwitch.Toggled += (sender, e) =>
            {
                Configuration.Settings.UseChatHeads = e.Value;

                if (!e.Value)
                {
                    // This raises the other switch's Toggled handler, which stores false and, with
                    // e.Value false, does not switch chat heads back on.
                    onlyOnNewMessageSwitch.IsToggled = false;
                    Configuration.Settings.UseChatHeadsOnlyOnNewMessage = false;
                }
            };
            onlyOnNewMessageSwitch.Toggled += (sender, e) =>
            {
                Configuration.Settings.UseChatHeadsOnlyOnNewMessage = onlyOnNewMessageSwitch.IsToggled;

                if (e.Value)
                {
                    chatHeadsSwitch.IsToggled = true;
                    Configuration.Settings.UseChatHeads = true;
                }
            };
        }
    }
}
