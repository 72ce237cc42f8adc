/*
 * Fields of a password reset: the new password twice, the email and a token, with no validation
 * attributes.
 */
namespace Chattor.Shared.Models
{
    public class ResetPasswordViewModel
    {
        public string NewPassword { get; set; }
        public string ConfirmPassword { get; set; }
        public string Email { get; set; }
        public string Token { get; set; }
    }
}
