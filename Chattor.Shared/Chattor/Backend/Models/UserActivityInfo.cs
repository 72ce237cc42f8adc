/*
 * Data for one entry returned by ChatClient.GetActiveUsers: a user's id, name and last active
 * time.
 */
using System;

namespace Chattor.Backend.Models
{
    public class UserActivityInfo
    {
        public int UserId { get; set; }
        public DateTime LastActive { get; set; }
        public string UserName { get; set; }
    }
}
