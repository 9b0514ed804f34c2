/*
 * Declares two asynchronous identity calls: a forgot-password request that returns its result, and
 * GDPR acceptance that reports success as a bool.
 */
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.ForgotPassword;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Gdpr;
using System.Threading.Tasks;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices
{
    public interface IIdentityService
    {
        Task<ForgotPasswordResult> ForgotPasswordRequest(RequestResetPasswordViewModel request);

        Task<bool> AcceptGdpr(GdprInputModel request);
    }
}
