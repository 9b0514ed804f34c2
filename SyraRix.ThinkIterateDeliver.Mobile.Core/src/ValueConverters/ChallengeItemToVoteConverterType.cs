/*
 * Three cases with the implicit values 0, 1 and 2, in declaration order.
 */
namespace SyraRix.ThinkIterateDeliver.Mobile.Core.ValueConverters
{
    public enum ChallengeItemToVoteConverterType
    {
        ConstraintActive,
        ControlHidden,
        Challenge
    }
}
