// Test helper: starts the chat server stand-in once, in-process on a free loopback port, and signs users up on it.
using System;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Chattor.Server;
using Chattor.Shared;
using Chattor.Shared.Models;
using Microsoft.AspNetCore.Builder;

namespace Chattor.Tests
{
    public static class TestServer
    {
        public const string Password = "secret";
        static readonly Lazy<Task<string>> url = new(async () =>
        {
            var app = ChatServer.Create(new[] { "--urls", "http://127.0.0.1:0" });
            // A search for "mkB" is answered late, as on a slow network, so a search typed after it is answered first.
            app.Use(async (context, next) => { if (context.Request.Query["name"] == "mkB") await Task.Delay(500); await next(); });
            await app.StartAsync();
            return app.Urls.First();
        });

        public static Task<string> Url => url.Value;

        public static string Email(string userName) => userName + "@chat.test";

        public static async Task<(ChatClient Client, UserManagerResponse Login)> SignUp(string userName)
        {
            var http = new HttpClient { BaseAddress = new Uri(await Url) };
            var client = new ChatClient(http);
            await client.Register(new RegisterModel { Email = Email(userName), UserName = userName, Password = Password, ConfirmPassword = Password });
            var login = await client.Login(new LoginModel { Email = Email(userName), Password = Password });
            http.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", login.Token);
            return (client, login);
        }
    }
}
