/*
 * Chooses a chat bubble layout for each message. Messages whose SenderId equals App.UserId, the
 * signed-in user, get the sender template, and all others get the receiver template. Both
 * templates are built once per selector instance and reused for every item.
 */
using Chattor.Shared.Models;
using Chattor.Views.Templates;
using Xamarin.Forms;

namespace Chattor.Selectors
{
   public  class MessageBubbleTemplateSelector : DataTemplateSelector
    {
        readonly DataTemplate senderTemplate = new DataTemplate(() => new ChatMessageTemplate(true));
        readonly DataTemplate receiverTemplate = new DataTemplate(() => new ChatMessageTemplate(false));

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            var m = item as MessageDto;
            if (m.SenderId==App.UserId)
                return senderTemplate;

            return receiverTemplate;
        }

    }
}
