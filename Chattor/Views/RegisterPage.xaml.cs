/*
 * Registration page: builds its XAML-compiled controls first, then gives them a fresh
 * RegisterViewModel as binding context.
 */
using Chattor.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Chattor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RegisterPage : ContentPage
    {
        public RegisterPage()
        {
            InitializeComponent();
            BindingContext = new RegisterViewModel();
        }
    }
}
