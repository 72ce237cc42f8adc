#pragma warning disable 1591

namespace Chattor.Views {
    
    
    [global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class SettingsPage : global::Xamarin.Forms.ContentPage {
        
        public SettingsPage() {
            this.InitializeComponent();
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
