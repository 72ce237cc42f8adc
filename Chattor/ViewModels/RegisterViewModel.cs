/*
 * Backs the registration form. It collects a username, email, password and confirmation, validates
 * them locally, then sends them as a RegisterModel through ChatClient. On success it clears the
 * fields and pops back to the previous page. Network availability is checked before validation, so
 * an offline user sees the connectivity alert first. A server-side failure shows the server's
 * message in an alert and leaves the form filled in for correction.
 */
using Acr.UserDialogs;
using Chattor.Shared;
using Chattor.Shared.Models;
using System;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Chattor.ViewModels
{
    public class RegisterViewModel : BaseViewModel
    {
        private string userName;
        private string password;
        private string email;
        private string confirmPassword;

        public string UserName
        {
            get => userName;
            set
            {
                userName = value;
                OnPropertyChanged(nameof(UserName));
            }
        }


        public string Password
        {
            get => password;
            set
            {
                password = value;
                OnPropertyChanged(nameof(Password));
            }
        }

        public string Email
        {
            get => email;
            set
            {
                email = value;
                OnPropertyChanged(nameof(Email));
            }
        }


        public string ConfirmPassword
        {
            get => confirmPassword;
            set
            {
                confirmPassword = value;
                OnPropertyChanged(nameof(ConfirmPassword));
            }

        }

        public RegisterViewModel()
        {
            Client = new ChatClient(App.GetHttpClient);
            RegisterCommand = new Command(async () =>
            {
                if (Connectivity.NetworkAccess != NetworkAccess.Internet)
                {
                    UserDialogs.Instance.Alert("Connect to internet!");
                    return;
                }
                if (!Validate())
                    return;
                IsBusy = true;
                var result = await Client.Register(new RegisterModel
                {
                    Password = Password,
                    Email = Email,
                    ConfirmPassword = ConfirmPassword,
                    UserName = UserName
                });

                if (result.IsSuccess)
                {
                    // All fields are cleared before navigating back, so this view model no longer
                    // holds the password.
                    UserName = null;
                    Password = null;
                    ConfirmPassword = null;
                    Email = null;

                    await Shell.Current.Navigation.PopAsync();
                }
                else
                {
                    // Shows the message returned by the server; the entered values remain so the
                    // user can correct them.
                    await Application.Current.MainPage.DisplayAlert("Register", result.Message, "Close");
                }
                IsBusy = false;
            });
        }
        /// <summary>
        /// Checks run in order: username, email, password, password length, confirmation, then
        /// match. The first failure shows its alert and stops. For example, "abcd" fails the length
        /// check even when the confirmation matches, while "abcde" passes it.
        /// </summary>
        private bool Validate()
        {
            if (string.IsNullOrEmpty(UserName))
            {
                UserDialogs.Instance.Alert("Empty field!");
                return false;
            }
            if (string.IsNullOrEmpty(Email))
            {
                UserDialogs.Instance.Alert("Empty field!");
                return false;
            }
            if (string.IsNullOrEmpty(Password))
            {
                UserDialogs.Instance.Alert("Empty field!");
                return false;
            }
            if (Password.Length < 5)
            {
                UserDialogs.Instance.Alert("Password must contain at least 5 characters!");
                return false;
            }
            if (string.IsNullOrEmpty(ConfirmPassword))
            {
                UserDialogs.Instance.Alert("Empty field!");
                return false;
            }
            // String inequality is ordinal and case-sensitive, so "Secret1" and "secret1" are
            // rejected as different.
            if (Password != ConfirmPassword)
            {
                UserDialogs.Instance.Alert("Passwords don not match!");
                return false;
            }
            return true;
        }

        public ICommand RegisterCommand { get; set; }
        public ChatClient Client { get; set; }
    }
}
