/*
 * Base class that raises INotifyPropertyChanged events for data-bound views.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Chattor.Shared.Models
{
    public class SimpleViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// When no name is passed, CallerMemberName fills in the calling member's name.
        /// </summary>
        protected void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            // The null-conditional call skips raising the event when nobody has subscribed.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
