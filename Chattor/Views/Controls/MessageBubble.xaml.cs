/*
 * A message bubble drawn as a PancakeView, with a bindable Text property for the message content.
 * Text is stored through the bindable-property system, so bindings and styles can set it.
 */
using Chattor.Shared.Models;
using Xamarin.Forms;
using Xamarin.Forms.PancakeView;
using Xamarin.Forms.Xaml;

namespace Chattor.Views.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MessageBubble : PancakeView
    {

        public static readonly BindableProperty TextProperty = BindableProperty.Create("Text", typeof(string), typeof(MessageBubble));


        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }


        public MessageBubble()
        {
            InitializeComponent();
        }
    }
}
