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
            checkBox.IsToggled = Configuration.Settings.UseChatHeads;
            checkBox2.IsToggled = Configuration.Settings.UseChatHeadsOnlyOnNewMessage;

            checkBox.Toggled += (sender, e) =>
            {
                Configuration.Settings.UseChatHeads = e.Value;

                if (!e.Value)
                {
                    checkBox2.IsToggled = false;
                    Configuration.Settings.UseChatHeadsOnlyOnNewMessage = false;
                }
            };
            checkBox2.Toggled += (sender, e) =>
            {
                Configuration.Settings.UseChatHeadsOnlyOnNewMessage = checkBox2.IsToggled;

                if (e.Value)
                {
                    checkBox.IsToggled = true;
                    Configuration.Settings.UseChatHeads = true;
                }
            };
        }
    }
}
