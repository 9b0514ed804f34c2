/*
 * File roles: Cover 0, Attachment 1, Audio 2 and MainForm 3; the other names alias the first two.
 */
namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Enums
{
    public enum FileTypeRoles
    {
        Cover,
        Attachment,
        // names 003 uses
        Audio = 2, MainForm, Screenshot = Attachment, Tiq = Cover
    }
}
