/*
 * A message to send: chat id and text, plus base64 ImageData that SendImage fills in before
 * posting.
 */
namespace Chattor.Shared.Models
{
    public class SendMessageModel
    {
        public int ChatId{ get; set; }
        public string Content { get; set; }
        public string ImageData{ get; set; }
        public long Id { get; set; }
    }
}
