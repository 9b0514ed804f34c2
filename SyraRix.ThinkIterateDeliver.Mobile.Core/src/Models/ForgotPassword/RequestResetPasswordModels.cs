/*
 * Password-reset request data in two layers: organisation and link fields, then email and captcha
 * token on top.
 */
using SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices.Interfaces;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models.ForgotPassword
{
    public class RequestResetPasswordInputModel
    {
        public int OrgId { get; set; }
        public string TenantKey { get; set; }
        public string LogoLink { get; set; }
        public string ReturnUrl { get; set; }

    }

    /// <summary>
    /// Inherits the organisation, tenant, logo and return-URL fields, and satisfies IRecaptchaToken
    /// through its RecaptchaToken property.
    /// </summary>
    public class RequestResetPasswordViewModel : RequestResetPasswordInputModel, IRecaptchaToken
    {

        public string Email { get; set; }
        public string RecaptchaToken { get; set; }
    }
}
