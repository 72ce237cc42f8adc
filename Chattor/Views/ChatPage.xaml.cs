/*
 * Builds the chat screen from its compiled XAML layout and binds it to the locator's chat view
 * model.
 */
using Chattor.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Chattor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChatPage : ContentPage
    {
        public ChatPage()
        {
            InitializeComponent();

            // Bindings declared in the XAML resolve against the object this property returns.
            BindingContext = ViewModelLocator.ChatViewModel;
        }
    }
}
