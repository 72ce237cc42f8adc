/*
 * Runs the whole app end to end: TestPhone starts it against TestServer, taps elements by their
 * screen labels (buttons as <Name>, fields as [Name], some taps also typing text) and reads back a
 * text rendering of the screen plus a log of alerts, toasts and notifications. Other users are
 * played by ChatClient logins from TestServer.SignUp or TestPhone.ChatWithBob. Each test signs up
 * its own prefixed user names so they don't clash with other tests' accounts. Start with newPhone:
 * false starts the app again on the stored Settings, which is how the restart checks see saved
 * tokens and switch states. View-model state is read through OnMain.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Chattor.Configuration;
using Chattor.Device;
using Chattor.Shared;
using Chattor.Shared.Models;
using Chattor.ViewModels;
using Chattor.Views;
using Android.OS;
using Xamarin.Forms;
using Xunit;

namespace Chattor.Tests
{
    public class ScreenTests
    {
        /// <summary>
        /// Splits the screen rendering so assertions can match single lines, for example one ending
        /// in ". listBob".
        /// </summary>
        static string[] Lines(Phone phone) => phone.Screen.Split('\n');

        /// <summary>
        /// Reads ChatViewModel state on the main looper; the caller gets the read value only
        /// because Send runs read before returning, otherwise value stays default.
        /// </summary>
        static T OnMain<T>(Func<ChatViewModel, T> read)
        {
            T value = default;
            Looper.MainLooper.Send(_ => value = read(ViewModelLocator.ChatViewModel), null);
            return value;
        }

        [Fact]
        public async Task RegisterRefusesBadFormsThenCreatesTheAccount()
        {
            // Takes an email first so that the last failing form, which passes the app's own
            // checks, is refused by the server.
            await TestServer.SignUp("regTaken");
            var phone = await TestPhone.Start();
            phone.Tap("<Register>");
            phone.Tap("<Register>");
            Assert.Contains("[alert] Empty field!", TestPhone.Log);
            phone.Tap("[User name]", "regAnna");
            // The email of regTaken: every app check passes with the later passwords, so only the
            // server can refuse this one.
            phone.Tap("[Email]", TestServer.Email("regTaken"));
            phone.Tap("[Password]", "abc");
            phone.Tap("[Confirm password]", "abc");
            phone.Tap("<Register>");
            Assert.Contains("[alert] Password must contain at least 5 characters!", TestPhone.Log);
            phone.Tap("[Password]", "secret");
            phone.Tap("<Register>");
            Assert.Contains("[alert] Passwords don not match!", TestPhone.Log);
            phone.Tap("[Confirm password]", "secret");
            phone.Tap("<Register>");
            // The server's refusal appears as a Register alert carrying its message and a Close
            // button, unlike the app's own checks above.
            Assert.Matches(@"\[alert\] Register: .+ \[Close\]", TestPhone.Log);

            phone.Tap("[Email]", TestServer.Email("regAnna"));
            phone.Tap("<Register>");

            // Success goes back to the Login page, and a fresh ChatClient logging in with the new
            // email and password proves that the account exists on the server.
            Assert.StartsWith("== Login ==", phone.Screen);
            Assert.True((await new ChatClient(new HttpClient { BaseAddress = new Uri(await TestServer.Url) })
                .Login(new LoginModel { Email = TestServer.Email("regAnna"), Password = "secret" })).IsSuccess);
        }

        [Fact]
        public async Task LoginRefusesEmptyAndWrongFieldsAndRemembersTheUserOnlyWhenAsked()
        {
            await TestServer.SignUp("logAnna");
            var phone = await TestPhone.Start();
            phone.Tap("<Login>");
            Assert.Contains("[alert] Empty field!", TestPhone.Log);
            phone.Tap("[Email]", TestServer.Email("logAnna"));
            phone.Tap("[Password]", "wrong");
            phone.Tap("<Login>");
            Assert.Contains("[alert] Wrong credentials!", TestPhone.Log);

            phone.Tap("[Password]", TestServer.Password);
            phone.Tap("<Login>");

            // The token is stored after login, but Username and Password stay null because nothing
            // asked the app to remember them.
            Assert.StartsWith("== Chattor ==", phone.Screen);
            Assert.NotNull(Settings.AccessToken);
            Assert.Null(Settings.Username);
            Assert.Null(Settings.Password);
        }

        [Fact]
        public async Task StartingAgainUsesTheSavedTokenElseTheSavedCredentials()
        {
            // LoggedIn leaves a token and credentials in Settings, and each later Start with
            // newPhone: false reuses them.
            await TestPhone.LoggedIn("againAnna");

            Assert.StartsWith("== Chattor ==", (await TestPhone.Start(newPhone: false)).Screen);

            // With the token cleared, the app still reaches the chats page by logging in with the
            // saved credentials, which stores a new token.
            Settings.AccessToken = null;
            Assert.StartsWith("== Chattor ==", (await TestPhone.Start(newPhone: false)).Screen);
            Assert.NotNull(Settings.AccessToken);

            // An expiry three hours in the past counts as expired, so after the restart the app
            // has logged in again and ExpireDate lies in the future.
            Settings.ExpireDate = DateTime.UtcNow.AddHours(-3);
            Assert.StartsWith("== Chattor ==", (await TestPhone.Start(newPhone: false)).Screen);
            Assert.True(Settings.ExpireDate > DateTime.UtcNow);
        }

        [Fact]
        public async Task TheChatsPageListsChatsWithTheirLastMessageAndWaitingRequests()
        {
            // Carl asks anna for a chat before the phone starts, so anna has one waiting request
            // but no accepted chat yet.
            var (carl, _) = await TestServer.SignUp("listCarl");
            var (_, annaLogin) = await TestServer.SignUp("listAnna");
            await carl.CreateChat(new List<int> { annaLogin.UserId }, null);
            var phone = await TestPhone.LoggedIn("listAnna");
            Assert.Contains("No chats!", phone.Screen);
            Assert.Equal(1, OnMain(vm => vm.Requests.Count));
            // ChatWithBob adds a second chat in which bob can send, so its last message can show
            // up on anna's list.
            var (bob, _, chat) = await TestPhone.ChatWithBob("listAnna", "listBob");
            await bob.Send(new SendMessageModel { ChatId = chat.Id, Content = "Morning" });

            // The message was sent from outside the app, so the list shows it only after a
            // refresh.
            phone.Do("refresh");

            var lines = Lines(phone);
            // One line holds the title, one the last message with its sender, and one the last
            // activity as "now" or "... ago".
            Assert.Contains(lines, l => l.EndsWith(". listBob"));
            Assert.Contains(lines, l => l.EndsWith(". listBob: Morning"));
            Assert.Contains(lines, l => Regex.IsMatch(l, @"\. (now|.* ago)$"));
            Assert.Contains("New chat requests!", phone.Screen);
            // The chat with bob did not add a request, so the count is still the one from carl.
            Assert.Equal(1, OnMain(vm => vm.Requests.Count));
            phone.Tap("<Open>");
            Assert.StartsWith("== Chat Requests ==", phone.Screen);
            // Both names are shown here, anna's included, unlike a chat title, which leaves out
            // the current user.
            Assert.Contains("listCarl, listAnna", phone.Screen);
        }

        [Fact]
        public async Task AnOpenChatShowsItsMessagesOldestFirstOwnOnTheRight()
        {
            var (bob, anna, chat) = await TestPhone.ChatWithBob("openAnna", "openBob");
            await bob.Send(new SendMessageModel { ChatId = chat.Id, Content = "First" });
            await anna.Send(new SendMessageModel { ChatId = chat.Id, Content = "Second" });
            var phone = await TestPhone.LoggedIn("openAnna");

            // The chat is opened by tapping its title, which is bob's name alone.
            phone.Tap("openBob");

            var lines = Lines(phone).ToList();
            var first = lines.FindIndex(l => l.EndsWith(". First"));
            var second = lines.FindIndex(l => l.EndsWith(" Second"));
            // A message from the other user is preceded by a line with the sender's name.
            Assert.EndsWith(". openBob", lines[first - 1]);
            Assert.True(second > first);
            // Anna's own message is marked with ">>", and her name is never shown, not even as a
            // sender.
            Assert.Contains(">> Second", lines[second]);
            Assert.DoesNotContain("openAnna", phone.Screen);
            // The template is picked twice for each of the two messages, four picks in all; own
            // and other messages must get different templates, and repeated picks for one message
            // must return the same instance, so Distinct gives 2 (four new instances would give 4,
            // one shared template 1).
            Assert.Equal(2, OnMain(vm =>
            {
                var list = ((ChatPage)Shell.Current.CurrentPage).FindByName<CollectionView>("messagesCollectionView");
                return vm.Messages.Concat(vm.Messages).Select(m => ((DataTemplateSelector)list.ItemTemplate).SelectTemplate(m, list)).Distinct().Count();
            }));
        }

        [Fact]
        public async Task SendingATextAndAPhoto()
        {
            var (bob, _, chat) = await TestPhone.ChatWithBob("sendAnna", "sendBob");
            var phone = await TestPhone.LoggedIn("sendAnna");
            phone.Tap("sendBob");
            phone.Tap("[Message]", "Hello Bob");
            phone.Tap("<SendMessageCommand>");
            Assert.Contains(">> Hello Bob", phone.Screen);

            // Without CHATTOR_CAMERA naming an existing file there is no camera, so the first
            // attempt only raises an alert.
            phone.Tap("<AppendImageCommand>");
            Assert.Contains("[alert] :( No camera available.", TestPhone.Log);
            // The temporary file with bytes 1, 2, 3 becomes the picture the camera returns.
            var picture = Path.GetTempFileName();
            File.WriteAllBytes(picture, new byte[] { 1, 2, 3 });
            Environment.SetEnvironmentVariable("CHATTOR_CAMERA", picture);
            try
            {
                phone.Tap("<AppendImageCommand>");
                Assert.Contains("1 Photo ready to send.", phone.Screen);
                phone.Tap("<SendMessageCommand>");
            }
            finally
            {
                // Cleared in finally so that a failing step does not leave a camera for the tests
                // that follow.
                Environment.SetEnvironmentVariable("CHATTOR_CAMERA", null);
            }

            Assert.DoesNotContain("1 Photo ready to send.", phone.Screen);
            // Bob's copy lists the messages newest first: the photo is at index 0 and the text at
            // 1.
            var messages = await bob.GetMessages(chat.Id);
            Assert.Equal("Hello Bob", messages[1].Content);
            Assert.Equal(MessageType.Image, messages[0].Type);
            // The address shown for the sent photo must serve exactly the three bytes the camera
            // file held.
            var shown = Regex.Match(phone.Screen, @">> \[image (\S+)\]").Groups[1].Value;
            Assert.Equal(new byte[] { 1, 2, 3 }, await new HttpClient().GetByteArrayAsync(shown));
        }

        [Fact]
        public async Task CreatingAChat()
        {
            await TestServer.SignUp("mkBob");
            await TestServer.SignUp("mkCarl");
            var phone = await TestPhone.LoggedIn("mkAnna");
            phone.Tap("<CreateChatCommand>");
            // Create with nobody chosen is refused with an alert.
            phone.Tap("<Create>");
            Assert.Contains("[alert] No user selected!", TestPhone.Log);
            phone.Tap("[Search]", "mkB");
            Assert.DoesNotContain("mkCarl", phone.Screen);
            // Changing Search from "mkB" to "mk" must replace the results rather than add to them,
            // so mkBob shows on exactly one line after the redraw.
            OnMain(vm => vm.Search = "mkB");
            OnMain(vm => vm.Search = "mk");
            phone.Show();
            Assert.Single(Lines(phone), l => l.EndsWith(". mkBob"));
            Assert.Contains(". mkCarl", phone.Screen);
            phone.Tap("<Select>");
            // With a single user chosen there is no group name field.
            Assert.DoesNotContain("[Group Name]", phone.Screen);
            phone.Tap("mkBob");
            Assert.Contains("No users selected!", phone.Screen);
            // Two chosen users make a group, so the Group Name field appears and is filled.
            phone.Tap("<Select>");
            phone.Tap("<Select>");
            phone.Tap("[Group Name]", "Team");

            phone.Tap("<Create>");

            Assert.StartsWith("== Chattor ==", phone.Screen);
            // The new group is titled with its name first, then the other members, without mkAnna.
            Assert.Contains("Team - mkCarl, mkBob", phone.Screen);
        }

        [Fact]
        public async Task AChatRequestAndThenItsMessagesArriveByPush()
        {
            var (bob, _) = await TestServer.SignUp("reqBob");
            // The phone is already running when bob creates the chat, so the request can reach it
            // only by push, which Until waits for.
            var phone = await TestPhone.LoggedIn("reqAnna");
            var (_, annaLogin) = await TestServer.SignUp("reqAnna");
            var chat = (await bob.CreateChat(new List<int> { annaLogin.UserId }, null)).Data;
            TestPhone.Until(() => phone.Screen.Contains("<Open> (New chat REQUEST!)"));
            Assert.Contains("[toast] New chat REQUEST!", TestPhone.Log);

            phone.Tap("<Open> (New chat REQUEST!)");
            Assert.StartsWith("== Chat Requests ==", phone.Screen);
            Assert.Contains("reqBob, reqAnna", phone.Screen);
            phone.Tap("<Accept>");
            Assert.Contains("No requests!", phone.Screen);
            // After accepting, the chat shows on the chats list, titled with bob's name.
            phone.Do("back");
            Assert.Contains(Lines(phone), l => l.EndsWith(". reqBob"));

            await bob.Send(new SendMessageModel { ChatId = chat.Id, Content = "Ping" });

            // The message arrives by push as well, updating the list line and logging a
            // notification.
            TestPhone.Until(() => phone.Screen.Contains("reqBob: Ping"));
            Assert.Contains("[notification] reqBob: Ping", TestPhone.Log);
        }

        [Fact]
        public async Task SettingsKeepTheirSwitchesInStepAcrossStarts()
        {
            var phone = await TestPhone.LoggedIn("setAnna");
            phone.Tap("<Settings>");
            Assert.Equal(2, Regex.Matches(phone.Screen, @"\(on\)").Count);
            // A single tap on one switch turns both off, keeping the two in step.
            phone.Tap("(on)");
            Assert.Equal(2, Regex.Matches(phone.Screen, @"\(off\)").Count);

            phone = await TestPhone.Start(newPhone: false);
            phone.Tap("<Settings>");
            Assert.Equal(2, Regex.Matches(phone.Screen, @"\(off\)").Count);
            var second = Lines(phone).Last(l => l.Contains("(off)"));
            // Acts on the last (off) line through the number before its first dot, which turns
            // both switches back on.
            phone.Do(second.Trim().Split('.')[0]);
            Assert.Equal(2, Regex.Matches(phone.Screen, @"\(on\)").Count);

            // The on state must also survive a restart.
            phone = await TestPhone.Start(newPhone: false);
            phone.Tap("<Settings>");
            Assert.Equal(2, Regex.Matches(phone.Screen, @"\(on\)").Count);
        }

        [Fact]
        public async Task LoggingOutForgetsTheLoginAndTheDevice()
        {
            var (bob, _) = await TestServer.SignUp("outBob");
            var phone = await TestPhone.LoggedIn("outAnna");
            var (_, annaLogin) = await TestServer.SignUp("outAnna");

            phone.Tap("<Logout>");

            Assert.StartsWith("== Login ==", phone.Screen);
            Assert.Null(Settings.AccessToken);
            Assert.Null(Settings.Username);
            Assert.Null(Settings.Password);
            // After logout, a new chat request must not reach the phone; one second with no toast
            // in the log shows that the device was unregistered.
            await bob.CreateChat(new List<int> { annaLogin.UserId }, null);
            Thread.Sleep(1000);
            Assert.DoesNotContain("[toast]", TestPhone.Log);
        }
    }
}
