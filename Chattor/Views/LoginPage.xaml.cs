/*
 * Login page: builds its XAML-compiled controls first, then gives them a fresh LoginViewModel as
 * binding context.
 */
using Chattor.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Chattor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginPage : ContentPage
    {
        public LoginPage()
        {
            InitializeComponent();
            BindingContext = new LoginViewModel();
        }
    }
}
