/*
 * Checks server behaviour through client calls against the shared in-process test server, so each
 * test signs up its own user names.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Xunit;

namespace Chattor.Tests
{
    public class ServerTests
    {
        [Fact]
        public async Task SetActive_ListsCallerAmongActiveUsers()
        {
            var (client, login) = await TestServer.SignUp("activeUser");

            Assert.True(await client.SetActive());

            // The client from SignUp already carries the caller's token, so the caller's own id
            // and name must be in the active list.
            Assert.Contains(await client.GetActiveUsers(), u => u.UserId == login.UserId && u.UserName == "activeUser");
        }

        [Fact]
        public async Task DeclineChatRequest_RemovesRequestAndChat()
        {
            var (creator, _) = await TestServer.SignUp("creator");
            var (invited, login) = await TestServer.SignUp("decliner");
            var chat = (await creator.CreateChat(new List<int> { login.UserId }, null)).Data;
            // The request is confirmed pending first, so its later absence shows that the decline
            // removed it.
            Assert.Contains(await invited.GetChatRequests(), c => c.Id == chat.Id);

            Assert.True(await invited.DeclineChatRequest(chat.Id));

            Assert.DoesNotContain(await invited.GetChatRequests(), c => c.Id == chat.Id);
            Assert.DoesNotContain(await invited.GetChats(), c => c.Id == chat.Id);
        }
    }
}
