/*
 * Chat list data for display. ChatDto holds a chat's details and, through SimpleViewModel, raises
 * a change event when its last message is replaced. ChatResult is the reply to CreateChat and adds
 * whether the chat already existed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using Chattor.Shared.Extensions;

namespace Chattor.Shared.Models
{
    public class ChatDto : SimpleViewModel
    {
        /// <summary>
        /// Backing field for LastMessage, so its setter can raise the change event.
        /// </summary>
        private MessageDto lastMessage;

        public int Id { get; set; }
        public bool IsGroup { get; set; }
        public string Name { get; set; }
        public DateTime LastActivity { get; set; }

        /// <summary>
        /// Member names, matched against CurrentUserName by exact string comparison.
        /// </summary>
        public List<string> Users { get; set; }

        /// <summary>
        /// For example, Users ann, bob, cy with CurrentUserName bob gives "ann, cy"; with no
        /// current name set, all three are listed.
        /// </summary>
        public string UsersString
            => !String.IsNullOrEmpty(CurrentUserName) 
                    ? String.Join(", ", Users.Where(u => u != CurrentUserName))
                    : String.Join(", ", Users);

        public string CurrentUserName { get; set; }
        public MessageDto LastMessage {
            get => lastMessage;
            set
            {
                lastMessage = value;
                // Only LastMessage notifies, so changes to other properties do not refresh bound
                // views.
                OnPropertyChanged(nameof(LastMessage));
            }
        }

        public override string ToString()
        {
            // Name "Team" gives "Team - ann, cy", while an empty Name gives just the member list.
            if (!string.IsNullOrEmpty(Name))
                return $"{Name} - {UsersString}";
            return UsersString;
        }
    }

    public class ChatResult : Result<ChatDto>
    {
        /// <summary>
        /// True when CreateChat returned an existing chat instead of making a new one.
        /// </summary>
        public bool AlreadyExists { get; set; }
    }
}
