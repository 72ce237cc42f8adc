#pragma warning disable 1591

using Xamarin.Forms;

namespace Chattor.Views.Templates {
    
    
    [global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class ChatMessageTemplate : global::Xamarin.Forms.ContentView {
        
        public ChatMessageTemplate(bool isSender = false) {
            this.InitializeComponent();

            if (isSender)
            {
                label.IsVisible = false;
            }

            grid.HorizontalOptions = isSender ? LayoutOptions.End : LayoutOptions.Start;
            bubble.HorizontalOptions = isSender ? LayoutOptions.End : LayoutOptions.Start;
            bubble.BackgroundColor = isSender ? Color.CornflowerBlue : Color.White;
        }
    }
}
