/*
 * Login form data whose attributes are checked when a DataAnnotations validator runs.
 */
using System.ComponentModel.DataAnnotations;

namespace Chattor.Shared.Models
{
    public class LoginModel
    {
        /// <summary>
        /// Required, at most 50 characters, and must be in email form.
        /// </summary>
        [Required]
        [StringLength(50)]
        [EmailAddress]
        public string Email { get; set; }

        /// <summary>
        /// Must be 5 to 50 characters long.
        /// </summary>
        [Required]
        [StringLength(50, MinimumLength = 5)]
        public string Password { get; set; }
    }
}
