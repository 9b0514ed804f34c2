namespace SyraRix.ThinkIterateDeliver.Mobile.Core.ValueConverters.Enums
{
    public enum StageLabelType
    {
        Short,
        Long
    }
}
