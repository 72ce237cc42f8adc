/*
 * Reply to Login and Register: a message, a success flag, an error list, a token with an optional
 * expiry date, and the user id.
 */
using System;
using System.Collections.Generic;

namespace Chattor.Shared
{
    public class UserManagerResponse
    {
        public string Message { get; set; }
        public bool IsSuccess { get; set; }
        /// <summary>
        /// Also filled when Register gets a 400 response, so callers can show these errors.
        /// </summary>
        public IEnumerable<string> Errors { get; set; }
        public DateTime? ExpireDate { get; set; }
        public string Token { get; set; }
        public int UserId { get; set; }
    }
}
