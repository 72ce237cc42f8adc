/*
 * FilterParams carries the name search and paging values that ChatClient.GetUsers puts in its
 * query, and UserDto is each user it returns.
 */
using System.Security.Claims;

namespace Chattor.Shared.Models
{
    public class FilterParams
    {
        public string Name { get; set; }
        public int Page { get; set; }
        public int PerPage { get; set; }
    }
    public class UserDto
    {
        public int Id { get; set; }
        public string UserName { get; set; }
    }
}
