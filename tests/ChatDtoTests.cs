/*
 * Checks how ChatDto.ToString builds a chat title from the chat's name, its member names and the
 * current user's name.
 */
using System.Collections.Generic;
using Chattor.Shared.Models;
using Xunit;

namespace Chattor.Tests
{
    public class ChatDtoTests
    {
        [Fact]
        public void TitleLeavesOutTheCurrentUserAndLeadsWithTheName()
        {
            var chat = new ChatDto { Users = new List<string> { "anna", "bob", "carl" }, CurrentUserName = "bob" };
            Assert.Equal("anna, carl", chat.ToString());

            chat.Name = "Friends";
            Assert.Equal("Friends - anna, carl", chat.ToString());

            // With no current user name set, no member is left out, so bob appears again in list
            // order.
            chat.CurrentUserName = null;
            Assert.Equal("Friends - anna, bob, carl", chat.ToString());
        }
    }
}
