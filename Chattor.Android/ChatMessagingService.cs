/*
 * Handles Firebase messaging callbacks: a new device token is stored in
 * Settings.AndroidDeviceToken, and each push is read as two JSON strings under its "message" and
 * "notification" keys, which are deserialized, broadcast as "Message" through MessagingCenter to
 * subscribed shared code, and then shown as a local notification from the sender.
 */
using Android.App;
using Chattor.Configuration;
using Chattor.Droid.Helpers;
using Chattor.Shared;
using Chattor.Shared.Models;
using Firebase.Messaging;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace Chattor.Droid
{
    [Service(Exported = false)]
    [IntentFilter(new[] { "com.google.firebase.MESSAGING_EVENT" })]
    public class ChatMessagingService : FirebaseMessagingService
    {
        public override void OnNewToken(string token)
        {
            Settings.AndroidDeviceToken = token;
        }

        public override void OnMessageReceived(RemoteMessage remoteMessage)
        {
            var message = JsonConvert.DeserializeObject<MessageDto>(remoteMessage.Data["message"]);
            var notification = JsonConvert.DeserializeObject<MessageNotification>(remoteMessage.Data["notification"]);
            MessagingCenter.Send<object, MessageDto>(this, "Message", message);
            new NotificationHelper().CreateNotification(notification.Sender, message);
        }
    }
}
