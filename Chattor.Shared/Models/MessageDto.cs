/*
 * A message as received from the server, with sender details and flags that decide image and text
 * display.
 */
using System;

namespace Chattor.Shared.Models
{
    public class MessageDto
    {
        public long Id { get; set; }
        public int SenderId { get; set; }
        public int ChatId { get; set; }
        public string Content { get; set; }
        public MessageType Type { get; set; }
        public string AdditionalInfo { get; set; }
        public DateTime Sent { get; set; }
        public string ThumbnailSource { get; set; }
        public string ImageSource { get; set; }

        public SenderUserInfo SenderInfo { get; set; }
        /// <summary>
        /// Depends on Type alone, not on whether ImageSource is filled.
        /// </summary>
        public bool HasImage => Type == MessageType.Image;
        /// <summary>
        /// Independent of HasImage, so an image message with a caption has both flags true.
        /// </summary>
        public bool HasText => !string.IsNullOrEmpty(Content);
    }
}
