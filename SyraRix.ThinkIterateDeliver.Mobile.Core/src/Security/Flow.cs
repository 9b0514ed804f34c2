/*
 * Login flows take 0–4, followed by upper-case aliases, then Onboarding 5, POST 6 and SSO 7.
 */
namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Security
{
    public enum Flow
    {
        ResourceOwner = 0,
        Hybrid,
        Facebook,
        Google,
        AppleId,
        // names 003 uses
        FACEBOOK = Facebook, GOOGLE = Google, Onboarding = 5, POST, SSO
    }
}
