/*
 * Idea reference with a Guid id, a nullable parent Guid and a title.
 */
using System;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models.News
{
    public class IdeaShortInfo
    {
        public Guid Id { get; set; }
        public Guid? ParentId { get; set; }
        public string Title { get; set; }
    }
}
