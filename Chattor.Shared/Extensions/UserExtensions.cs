/*
 * Extension methods that read the current user's id and name from a ClaimsPrincipal.
 */
using Chattor.Backend.Models;
using System.Linq;
using System.Security.Claims;

namespace Chattor.Shared.Extensions
{
    public static class UserExtensions
    {
        public static int GetUserId(this ClaimsPrincipal user)
        {
            // Takes the first claim whose type is exactly "Id".
            var id = user.Claims.FirstOrDefault(c => c.Type == "Id");
            // -1 stands for a missing claim, so callers must treat it as "no id".
            if (id is null)
                return -1;
            // For example, "42" gives 42, while a non-numeric value makes int.Parse throw
            // FormatException.
            return int.Parse(id.Value);
        }

        public static string GetSenderUserName(this ClaimsPrincipal user)
        {
            return user.Identity.Name;
        }
    }
}
