/*
 * Holds the chat that is currently open in one shared instance, which the private constructor
 * makes the only copy.
 */
using Chattor.Shared.Models;

namespace Chattor
{
    public sealed class AppState
    {
        static AppState()
        {
        }

        private AppState()
        {
        }

        public static AppState Instance { get; } = new AppState();

        public ChatDto CurrentChat { get; set; }
    }
}
