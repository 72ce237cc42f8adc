/*
 * Lazily creates one shared ChatViewModel on first access and keeps it until Clear drops it. The
 * next access after Clear builds a new instance.
 */
namespace Chattor.ViewModels
{
    public class ViewModelLocator
    {
        private static ChatViewModel _chatViewModel;
        public static ChatViewModel ChatViewModel => _chatViewModel ?? (_chatViewModel = new ChatViewModel());
        public static void Clear()
        {
            _chatViewModel = null;


        }
    }
}
