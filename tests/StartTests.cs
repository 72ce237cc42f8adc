using System.Linq;
using System.Threading.Tasks;
using Android.OS;
using Chattor.Shared.Models;
using Chattor.Views;
using Xamarin.Forms;
using Xunit;

namespace Chattor.Tests
{
    public class StartTests
    {
        [Fact]
        public async Task TheLoginPageShowsFirst()
        {
            var phone = await TestPhone.Start();

            Assert.StartsWith("== Login ==", phone.Screen);
            Assert.Contains("[Email]", phone.Screen);
            Assert.Contains("<Register>", phone.Screen);
        }

        [Fact]
        public async Task APushForTheOpenChatReachesItsMessagesAndANotification()
        {
            var (bob, _, chat) = await TestPhone.ChatWithBob("pushAnna", "pushBob");
            var phone = await TestPhone.LoggedIn("pushAnna");
            phone.Tap("pushBob");
            // The empty chat shows before Bob sends, so the message appearing later must come from
            // the push.
            Assert.Contains("No Messages!", phone.Screen);

            await bob.Send(new SendMessageModel { ChatId = chat.Id, Content = "Hello Anna" });

            // The push arrives asynchronously, so Until polls up to 100 times, 100 ms apart,
            // before asserting.
            TestPhone.Until(() => phone.Screen.Contains("Hello Anna"));
            Assert.Contains("[notification] pushBob: Hello Anna", TestPhone.Log);
        }

        [Fact]
        public async Task TheMessageEntrysEffectIsAttached()
        {
            await TestPhone.ChatWithBob("effectAnna", "effectBob");
            var phone = await TestPhone.LoggedIn("effectAnna");
            phone.Tap("effectBob");

            Entry entry = null;
            Looper.MainLooper.Send(_ => entry = ((ChatPage)Shell.Current.CurrentPage).FindByName<Entry>("messageEntry"), null);
            // Reads the routing effect's non-public Inner field to reach the platform effect it
            // wraps; Single also requires exactly one effect on the entry.
            var effect = (Xamarin.Forms.Platform.Android.PlatformEffect)typeof(RoutingEffect).GetField("Inner", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(entry.Effects.Single());
            Assert.True(effect.IsAttached);
            Assert.Null(effect.Control.Background);
        }
    }
}
