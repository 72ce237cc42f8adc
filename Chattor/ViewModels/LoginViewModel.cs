/*
 * Backs the login screen: it signs in through ChatClient, stores the returned token and expiry in
 * Settings, registers the device, then replaces the main page with the shell. On construction it
 * tries to skip the form. It either reuses an unexpired stored token or runs the login command
 * with saved credentials. RememberMe decides whether the entered credentials are written back to
 * Settings after a successful login.
 */
using Acr.UserDialogs;
using Chattor.Configuration;
using Chattor.Shared;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;
using Chattor.Shared.Models;

namespace Chattor.ViewModels
{
    public class LoginViewModel : BaseViewModel
    {
        private string userName;

        public string UserName
        {
            get => userName;
            set
            {
                userName = value;
                OnPropertyChanged(nameof(UserName));
            }
        }
        private string password;
        public string Password
        {
            get => password;
            set
            {
                password = value;
                OnPropertyChanged(nameof(Password));
            }
        }
        private bool rememberMe;

        public bool RememberMe
        {
            get => rememberMe;
            set
            {
                rememberMe = value;
                OnPropertyChanged(nameof(RememberMe));
            }
        }

        public LoginViewModel()
        {
            // This client serves the login request; the login command recreates it after the new
            // token is stored and parsed.
            Client = new ChatClient(App.GetHttpClient);
            LoadSavedCredentialsIfRequested();

            LoginCommand = new Command(async () =>
            {
                // Drops the cached chat view model so the next session builds a fresh one.
                ViewModelLocator.Clear();
                if (Connectivity.NetworkAccess != NetworkAccess.Internet)
                {
                    UserDialogs.Instance.Alert("Connect to internet!");
                    return;
                }
                // Validation runs before IsBusy is set, so a rejected form never shows the busy
                // state.
                if (!Validate())
                    return;
                IsBusy = true;
                var result = await Client.Login(new LoginModel
                {
                    Password = Password,
                    Email = UserName
                });
                // A null result is handled like a failed login and shows the credentials alert.
                if (result != null && result.IsSuccess)
                {
                    Settings.AccessToken = result.Token;
                    // A missing expiry is stored as MinValue, so automatic login will not reuse
                    // the token and falls back to saved credentials.
                    Settings.ExpireDate = result.ExpireDate ?? DateTime.MinValue;
                    App.ParseToken(result.Token);
                    Client = new ChatClient(App.GetHttpClient);
                    var success = await Client.RegisterDevice(((App)Application.Current).DeviceToken);
                    // If device registration reports failure, no alert is shown, nothing is saved
                    // and the user stays on the login page.
                    if (success)
                    {
                        SaveCredentialsIfRequested();
                        await Continue();
                    }
                }
                else
                {
                    UserDialogs.Instance.Alert("Wrong credentials!");
                }
                IsBusy = false;
            });
            RegisterCommand = new Command(async () =>
            {
                await Shell.Current.GoToAsync("register");
            });
            TryToLoginAutomatically();
        }
        public ICommand RegisterCommand { get; set; }
        public ChatClient Client { get; set; }
        public ICommand LoginCommand { get; set; }

        private async Task Continue()
        {
            // The main page is replaced on the UI thread, while IsBusy is cleared immediately
            // without waiting for that swap.
            Device.BeginInvokeOnMainThread(async () =>
            {
                Application.Current.MainPage = new AppShell(false);
            });
            IsBusy = false;

        }
        /// <summary>
        /// Called without awaiting from the constructor. It checks the stored token first and saved
        /// credentials second.
        /// </summary>
        private async void TryToLoginAutomatically()
        {
            IsBusy = true;
            if (!string.IsNullOrEmpty(Settings.AccessToken))
            {
                // Expiry is compared with UTC now. For example, a token expiring at 10:00 UTC is
                // reused at 09:59 but not at 10:00.
                if (Settings.ExpireDate > DateTime.UtcNow)
                {
                    await Continue();
                    return;
                }
            }
            if (!string.IsNullOrEmpty(Settings.Username) && !string.IsNullOrEmpty(Settings.Password))
            {
                // Reloading the fields makes LoginCommand send the saved pair and sets RememberMe,
                // so the credentials stay saved after a successful login.
                LoadSavedCredentialsIfRequested();
                LoginCommand.Execute(null);
            }
            IsBusy = false;

        }
        private void SaveCredentialsIfRequested()
        {
            // With RememberMe unchecked, any previously saved username and password are erased.
            Settings.Username = RememberMe ? UserName : null;
            Settings.Password = RememberMe ? Password : null;
        }
        private void LoadSavedCredentialsIfRequested()
        {
            UserName = Settings.Username;
            Password = Settings.Password;
            // RememberMe is derived: it is checked whenever a username was saved.
            RememberMe = !string.IsNullOrEmpty(UserName);

        }
        /// <summary>
        /// Both empty-field checks show the same alert; the first failing check stops validation.
        /// </summary>
        private bool Validate()
        {
            if (string.IsNullOrEmpty(UserName))
            {
                UserDialogs.Instance.Alert("Empty field!");
                return false;
            }
            if (string.IsNullOrEmpty(Password))
            {
                UserDialogs.Instance.Alert("Empty field!");
                return false;
            }
            return true;

        }
    }
}
