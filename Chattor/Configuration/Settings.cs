/*
 * Persists login and chat-head preferences as static properties backed by Xamarin.Essentials
 * Preferences. The password is the exception and is kept in SecureStorage. Reading the password
 * also moves any value left under the plain "password" preference key into SecureStorage and
 * deletes that key. The async SecureStorage calls are run on the thread pool and blocked on, so
 * every property stays synchronous.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace Chattor.Configuration
{
    public class Settings
    {
        public static string Password { get => GetPassword(); set => SetPassword(value); }
        public static string Username { get => Preferences.Get("username", null); set => Preferences.Set("username", value); }
        public static string AccessToken { get => Preferences.Get("accesstoken", null); set => Preferences.Set("accesstoken", value); }
        public static string RefreshToken { get => Preferences.Get("refreshtoken", null); set => Preferences.Set("refreshtoken", value); }
        public static bool UseChatHeads { get => Preferences.Get("chatheads", true); set => Preferences.Set("chatheads", value); }
        public static bool UseChatHeadsOnlyOnNewMessage { get => Preferences.Get("chatheadsonlyonnew", true); set => Preferences.Set("chatheadsonlyonnew", value); }
        public static string AndroidDeviceToken { get => Preferences.Get("androiddevicetoken", null); set => Preferences.Set("androiddevicetoken", value); }

        /// <summary>
        /// An unset expiry reads as DateTime.MinValue, so it always compares as already past.
        /// </summary>
        public static DateTime ExpireDate { get => Preferences.Get("expiredate", DateTime.MinValue); set => Preferences.Set("expiredate", value); }

        private static string GetPassword()
        {
            try
            {
                // Running the call through Task.Run means the blocking wait does not depend on the
                // calling thread's synchronization context.
                var value = Task.Run(() => SecureStorage.GetAsync("password")).GetAwaiter().GetResult();
                // Migration: only when SecureStorage has no value does it fall back to the plain
                // preference. It copies that value across and removes the key, so later reads come
                // from SecureStorage alone.
                if (value == null && Preferences.ContainsKey("password"))
                {
                    value = Preferences.Get("password", null);
                    if (value != null)
                        Task.Run(() => SecureStorage.SetAsync("password", value)).GetAwaiter().GetResult();
                    Preferences.Remove("password");
                }
                return value;
            }
            catch (Exception)
            {
                // Any storage failure reads as no saved password.
                return null;
            }
        }

        private static void SetPassword(string value)
        {
            // The plain key is removed first because a read that finds nothing in SecureStorage
            // would otherwise copy a stale preference back, undoing a set to null.
            Preferences.Remove("password");
            try
            {
                // Null deletes the secure entry instead of storing it; any storage failure is
                // ignored.
                if (value == null)
                    SecureStorage.Remove("password");
                else
                    Task.Run(() => SecureStorage.SetAsync("password", value)).GetAwaiter().GetResult();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Resets only the username and password, leaving the tokens, expiry and chat-head options
        /// in place.
        /// </summary>
        public void Clear()
        {
            Username = null;
            Password = null;

        }
    }
}
