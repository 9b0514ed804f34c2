/*
 * Privacy levels for sharing a challenge, from None (0) to External (4).
 */
namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models
{
    public enum ChallengeSharePrivacyLevelType : long
    {
        None = 0,
        InternalCompany = 1,
        InternalTeam = 2,
        InternalPerson = 3,
        External = 4
    }
}
