/*
 * Lists stage label styles: Short (0), Long (1) and OnlyPhase, pinned explicitly to 2.
 */
namespace SyraRix.ThinkIterateDeliver.Mobile.Core.ValueConverters.Enums
{
    public enum StageLabelType
    {
        Short,
        Long,
        // names 003 uses
        OnlyPhase = 2
    }
}
