/*
 * Defines the custom tag kinds, mention and hashtag, and a contract for views with a closable
 * mention search.
 */
namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.Misc
{
    public enum CustomTagType
    {
        Mention, HashTag
    }

    public interface IMentionsView
    {
        bool IsSearchMentionsActive { get; }
        void CloseSearchMentions();
    }
}
