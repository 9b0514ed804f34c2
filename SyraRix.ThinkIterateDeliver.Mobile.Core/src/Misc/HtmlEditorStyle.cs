/*
 * Editor styles numbered 0 to 6, then Default, Large and Link as 7, 8 and 9.
 */
namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Misc
{
    public enum HtmlEditorStyle
    { 
        Normal,
        Bold,
        Italic,
        Underline,
        Linked,
        BulletList,
        NumericList,
        // names 003 uses
        Default = 7, Large, Link
    }
}
