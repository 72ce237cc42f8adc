/*
 * Kinds of chat message, where Text is 0 and Image is 1.
 */
namespace Chattor.Shared.Models
{
    public enum MessageType
    {
        Text,
        Image
    }
}
