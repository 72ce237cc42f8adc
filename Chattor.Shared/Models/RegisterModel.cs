/*
 * Registration form data, validated through DataAnnotations attributes.
 */
using System.ComponentModel.DataAnnotations;

namespace Chattor.Shared.Models
{
    public class RegisterModel
    {
        /// <summary>
        /// Required email address of at most 50 characters.
        /// </summary>
        [Required]
        [StringLength(50)]
        [EmailAddress]
        public string Email { get; set; }

        /// <summary>
        /// The user name must be 4 to 50 characters long.
        /// </summary>
        [Required]
        [StringLength(50, MinimumLength = 4)]
        public string UserName { get; set; }

        /// <summary>
        /// Must be 5 to 50 characters long, and ConfirmPassword below has the same length rule.
        /// </summary>
        [Required]
        [StringLength(50, MinimumLength = 5)]
        public string Password { get; set; }

        [Required]
        [StringLength(50, MinimumLength = 5)]
        public string ConfirmPassword { get; set; }
    }
}
