using Chattor.Shared.Models;
using Chattor.Views.Templates;
using Xamarin.Forms;

namespace Chattor.Selectors
{
   public  class MessageBubbleTemplateSelector : DataTemplateSelector
    {
        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            var m = item as MessageDto;
            if (m.SenderId==App.UserId)
                return new DataTemplate(() => new ChatMessageTemplate(true));

            return new DataTemplate(() => new ChatMessageTemplate(false));
        }

    }
}
