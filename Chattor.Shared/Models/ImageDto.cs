/*
 * Describes a stored image by id, GUID string and file extension, optionally linked to a message.
 */
namespace Chattor.Shared.Models
{
    public class ImageDto
    {
        public int Id { get; set; }
        /// <summary>
        /// Nullable long, the same type as MessageDto.Id.
        /// </summary>
        public long? MessageId { get; set; }
        public string Guid { get; set; }
        public string Extension { get; set; }
    }
}
