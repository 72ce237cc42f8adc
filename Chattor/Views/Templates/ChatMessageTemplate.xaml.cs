/*
 * Builds one chat message view whose alignment and colour depend on whether the message was sent.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Chattor.Views.Templates
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChatMessageTemplate : ContentView
    {
        public ChatMessageTemplate(bool isSender = false)
        {
            InitializeComponent();

            if (isSender)
            {
                // Only received messages show the label.
                label.IsVisible = false;
            }

            // Sent messages sit at the end side and received ones at the start.
            grid.HorizontalOptions = isSender ? LayoutOptions.End : LayoutOptions.Start;
            bubble.HorizontalOptions = isSender ? LayoutOptions.End : LayoutOptions.Start;
            bubble.BackgroundColor = isSender ? Color.CornflowerBlue : Color.White;
        }
    }
}
