/*
 * Xamarin.Forms page that binds to the view model from ViewModelLocator, reloads chats each time
 * it appears, and passes a tapped Frame's ChatDto to the view model's tap command.
 */
using Chattor.Shared.Models;
using Chattor.ViewModels;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Chattor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChatsPage : ContentPage
    {
        private ChatViewModel VM;

        public ChatsPage()
        {
            InitializeComponent();
            VM = ViewModelLocator.ChatViewModel;
            BindingContext = VM;
        }

        protected override void OnAppearing()
        {
            // Runs on every appearance, so returning to this page refetches the chats.
            VM.GetChats();
        }

        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            var chat = (sender as Frame).BindingContext as ChatDto;
            this.VM.ChatTappedCommand.Execute(chat);
        }
    }
}
