/*
 * Extends Attachment with the id of the suggestion it belongs to.
 */
namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models
{
    public class ChallengeSuggestionAttachment : Attachment
    {
        public string SuggestionId { get; set; }
    }
}
