/*
 * Forwards taps from this page's controls to the chat view model's add-user and remove-user
 * commands, reading the tapped user from a button's command parameter or an element's binding
 * context.
 */
using System;
using Chattor.ViewModels;
using Chattor.Shared.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Chattor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CreateChatPage : ContentPage
    {
        private ChatViewModel VM;

        public CreateChatPage()
        {
            InitializeComponent();
            VM = ViewModelLocator.ChatViewModel;
            this.BindingContext = VM;
        }

        private void SelectUser_OnClicked(object sender, EventArgs e)
        {
            // If the command parameter is missing or not a UserDto, the command receives null.
            var user = ((Button) sender).CommandParameter as UserDto;
            VM.AddUserCommand.Execute(user);
        }

        private void UnSelectUser_OnClicked(object sender, EventArgs e)
        {
            UserDto user = null;

            // Any sender other than an Image or StackLayout leaves user null, and null is still
            // passed to RemoveUserCommand.
            if (sender is Image image)
            {
                user = image.BindingContext as UserDto;
            }
            else if (sender is StackLayout stackLayout)
            {
                user = stackLayout.BindingContext as UserDto;
            }

            VM.RemoveUserCommand.Execute(user);
        }
    }
}
