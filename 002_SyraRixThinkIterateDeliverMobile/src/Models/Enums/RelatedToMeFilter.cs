namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Enums
{
    public enum RelatedToMeFilter
    {
        None = 0,
        AsCreator,
        AsResponsible,
        AsShared,
        AsCanJoin,
        Default = None
    }
}
