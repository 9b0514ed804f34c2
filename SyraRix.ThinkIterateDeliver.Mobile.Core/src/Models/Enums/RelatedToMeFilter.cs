/*
 * Role filters take 0–4; All is 5, ICommented jumps to 8 with ICreated at 9, and the other names
 * alias roles.
 */
namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Enums
{
    public enum RelatedToMeFilter
    {
        None = 0,
        AsCreator,
        AsResponsible,
        AsShared,
        AsCanJoin,
        Default = None,
        // names 003 uses
        All = 5, ICommented = 8, ICreated, CanJoin = AsCanJoin, Created = AsCreator, Participate = AsShared, Responsible = AsResponsible
    }
}
