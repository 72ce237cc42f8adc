/*
 * Carries the text and the sender name of one message notification.
 */
namespace Chattor.Shared
{
    public class MessageNotification
    {
        public string Content { get; set; }
        public string Sender { get; set; }
    }
}
