/*
 * Holds the shared text constant NewChatRequest.
 */
namespace Chattor.Shared
{
    public class SharedConstants
    {
        public const string NewChatRequest = "New chat REQUEST!";
    }
}
