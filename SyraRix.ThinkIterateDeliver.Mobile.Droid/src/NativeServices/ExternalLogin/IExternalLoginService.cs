/*
 * Sets out an async sign-in and sign-out contract for external login providers, each call using
 * the Android activity that hosts it.
 */
using System.Threading.Tasks;
using Android.App;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.NativeServices.ExternalLogin
{
    /// <summary>
    /// Represents a external login service
    /// </summary>
    interface IExternalLoginService
    {
        Task<Core.Security.AuthenticationResult> Login(Activity context, string tenantKey, string email, Core.Security.Flow flow);
        Task Logout(Activity context);
    }
}
