/*
 * Declares a read-write holder for a recaptcha token string.
 */
namespace SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices.Interfaces
{
    public interface IRecaptchaToken
    {
        string RecaptchaToken { get; set; }
    }
}
