// Test helper: starts the app on the device stand-in as the program starts, against the test server, and reads what it shows.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Chattor.Device;
using Chattor.Shared;
using Chattor.Shared.Models;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Chattor.Tests
{
    public static class TestPhone
    {
        static readonly StringWriter log = new StringWriter();
        static readonly TextWriter console = Console.Out;

        // What the phone printed since it started: pages, alerts, toasts and notifications.
        public static string Log { get { lock (log) return log.ToString(); } }

        public static async Task<Phone> Start(bool newPhone = true)
        {
            var url = await TestServer.Url + "/";
            Environment.SetEnvironmentVariable("CHATTOR_URL", url);
            if (newPhone)
                Environment.SetEnvironmentVariable("XDG_DATA_HOME", Directory.CreateTempSubdirectory().FullName);
            lock (log)
                log.GetStringBuilder().Clear();
            Console.SetOut(TextWriter.Synchronized(log));
            var phone = new Phone(url);
            phone.Start();
            return phone;
        }

        // A phone on which the user has signed up on the server and logged in, to be remembered.
        public static async Task<Phone> LoggedIn(string userName)
        {
            await TestServer.SignUp(userName);
            var phone = await Start();
            phone.Tap("[Email]", TestServer.Email(userName));
            phone.Tap("[Password]", TestServer.Password);
            phone.Tap("(off)");
            phone.Tap("<Login>");
            Assert.StartsWith("== Chattor ==", phone.Screen);
            return phone;
        }

        // Bob makes a chat with the user, who accepts it.
        public static async Task<(ChatClient Bob, ChatClient Anna, ChatDto Chat)> ChatWithBob(string anna, string bob)
        {
            var (bobClient, _) = await TestServer.SignUp(bob);
            var (annaClient, annaLogin) = await TestServer.SignUp(anna);
            var chat = (await bobClient.CreateChat(new List<int> { annaLogin.UserId }, null)).Data;
            await annaClient.AcceptChatRequest(chat.Id);
            return (bobClient, annaClient, chat);
        }

        // Taps (or types into) the first line of the current page that contains the text.
        public static string Tap(this Phone phone, string text, string typed = null)
        {
            var line = Regex.Matches(phone.Screen, @"^\s*(\d+)\. (.*)$", RegexOptions.Multiline).First(m => m.Groups[2].Value.Contains(text));
            return phone.Do(line.Groups[1].Value + (typed == null ? "" : " " + typed));
        }

        public static void Until(Func<bool> condition)
        {
            for (var i = 0; i < 100 && !condition(); i++)
                Thread.Sleep(100);
            Assert.True(condition());
        }
    }
}
