/*
 * Login error kinds with values 0, 1, 2, 4, 8 and 16, not declared as flags.
 */
namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Security
{
    public enum AuthenticationErrorType
    {
        NoPermission = 0,
        Unknown = 1,
        InvalidCredentials = 2,
        Maintenance = 4,
        NoAccount = 8,
        UserExists = 16
    }
}
