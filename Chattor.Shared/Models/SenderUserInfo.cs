/*
 * Sender details attached to MessageDto.SenderInfo, including an ImageDto.
 */
namespace Chattor.Shared.Models
{
    public class SenderUserInfo
    {
        public int Id { get; set; }
        public string UserName { get; set; }
        public ImageDto Image { get; set; }
    }
}
