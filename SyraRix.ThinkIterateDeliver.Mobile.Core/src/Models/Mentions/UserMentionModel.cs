/*
 * Pairs an entity Guid with the query text typed while searching for a user to mention.
 */
using System;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Mentions
{
    public class UserMentionModel
    {
        public Guid EntityId { get; set; }
        public string SearchQuery { get; set; }
    }
}
