/*
 * Plan tiers numbered 1 to 3, stored as short.
 */
namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Enums
{
    public enum PlanTypes : short
    {
        // Plan names
        Basic = 1,
        Standart,
        Premium
    }
}
