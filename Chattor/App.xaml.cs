/*
 * Starts the Xamarin.Forms app and restores the signed-in user's id and name from the stored
 * access token before showing the shell. It also builds HTTP clients that call the configured
 * server with that token. Settings holds both the access token and the device token. UserId and
 * UserName keep their defaults until ParseToken runs.
 */
using Chattor.Configuration;
using Chattor.Views;
using System;
using System.IdentityModel.Tokens.Jwt;
using System.Linq;
using System.Net.Http;
using System.Security.Claims;
using Xamarin.Forms;

namespace Chattor
{
    public partial class App : Application
    {
        /// <summary>
        /// The CHATTOR_URL environment variable overrides the fallback address, which ends in a
        /// slash so relative request paths append to it.
        /// </summary>
        public static string Url = Environment.GetEnvironmentVariable("CHATTOR_URL") ?? "https://chat.example/";

        public static int UserId { get; set; }

        public static string UserName { get; private set; }


        public App()
        {
            InitializeComponent();

            // With no stored token, UserId stays 0 and UserName stays null.
            if (!string.IsNullOrEmpty(Settings.AccessToken))
            {
                ParseToken(Settings.AccessToken);
            }
            

            MainPage = new AppShell();
        }

        public string DeviceToken
        {
            get
            {
                return Settings.AndroidDeviceToken;
            }

            set
            {
                Settings.AndroidDeviceToken = value;
            }
        }

        protected override void OnStart()
        {
        }

        protected override void OnSleep()
        {
        }

        protected override void OnResume()
        {
        }

        /// <summary>
        /// Each call builds a new client and reads the bearer token at that moment, so a client
        /// built earlier keeps the old token.
        /// </summary>
        public static HttpClient GetHttpClient()
        {
            return new HttpClient()
            {
                BaseAddress = new Uri(Url),
                DefaultRequestHeaders =
                {
                    { "Authorization", $"Bearer {Settings.AccessToken}" }
                }
            };
        }
        /// <summary>
        /// Throws InvalidOperationException if either claim is missing, or FormatException if the
        /// Id claim isn't an integer.
        /// </summary>
        public static void ParseToken(string resultToken)
        {
            var token = new JwtSecurityToken(resultToken);
            UserId = int.Parse(token.Claims.First(c => c.Type == "Id").Value);
            UserName = token.Claims.First(c => c.Type == ClaimTypes.Name).Value;
        }
    }
}
