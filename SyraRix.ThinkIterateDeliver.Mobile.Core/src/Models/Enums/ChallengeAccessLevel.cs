/*
 * Challenge access levels from None (0) to Full (3), with Admin at 4 and ManageChallengeItems at
 * 5.
 */
namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Enums
{
    public enum ChallengeAccessLevel : short
    {
        None,
        ReadOnly,
        Contributor,
        Full,
        // names 003 uses
        Admin = 4, ManageChallengeItems
    }
}
