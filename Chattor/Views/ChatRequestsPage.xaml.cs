/*
 * Page code-behind that binds to the shared ChatViewModel from ViewModelLocator and passes the
 * clicked button's chat item to the view model's accept command.
 */
using System;
using Chattor.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Chattor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChatRequestsPage : ContentPage
    {
        private ChatViewModel VM;
        public ChatRequestsPage()
        {
            InitializeComponent();
            VM = ViewModelLocator.ChatViewModel;
            BindingContext = VM;
        }

        private void AcceptChatRequest_OnClicked(object sender, EventArgs e)
        {
            // The ChatDto comes from the clicked button's CommandParameter, so each request's
            // button must bind its item there.
            var chat = (sender as Button).CommandParameter as Chattor.Shared.Models.ChatDto;
            VM.AcceptChatRequestCommand.Execute(chat);
        }
    }
}
