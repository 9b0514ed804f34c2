/*
 * Number of ideas voted and a maximum that may be null.
 */
namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Votes
{
    public class VotedIdeasCountModel
    {
        public int VotedIdeasCount { get; set; }
        public int? MaxIdeasCount { get; set; }
    }
}
