using Chattor.Views;
using Xamarin.Forms;

namespace Chattor
{
	public partial class AppShell : Xamarin.Forms.Shell
	{
		public AppShell(bool showLoginPage = true)
		{
			// Must run before the start item is chosen, because it builds the loginPage and
			// chatsPage items from the XAML.
			InitializeComponent();

			// Maps each route name to a page type so navigation by that name string creates the
			// page.
			Routing.RegisterRoute("chats", typeof(ChatsPage));
			Routing.RegisterRoute("chat", typeof(ChatPage));
			Routing.RegisterRoute("register", typeof(RegisterPage));
			Routing.RegisterRoute("createchat", typeof(CreateChatPage));
			Routing.RegisterRoute("settings", typeof(SettingsPage));
			Routing.RegisterRoute("requests", typeof(ChatRequestsPage));
			Routing.RegisterRoute("login", typeof(LoginPage));

			// Starts on the login page by default, or on the chats page when false is passed.
			CurrentItem = showLoginPage ? loginPage : chatsPage;
		}
	}
}
