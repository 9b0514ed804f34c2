/*
 * Result of a forgot-password request: a success flag and a message for the user.
 */
namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models.ForgotPassword
{
    public class ForgotPasswordResult
    {
        public bool Success { get; set; }
        public string UserMessage { get; set; }
    }
}
