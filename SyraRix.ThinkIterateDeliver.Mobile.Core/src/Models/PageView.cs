/*
 * Records one page view: page type, entity and user ids, platform, an optional phase id and the
 * creation time. It has no behaviour.
 */
using System;
using Newtonsoft.Json;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Enums;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models
{
    public class PageView
    {
        public string Id { get; set; }

        public PageType PageType { get; set; }

        public string EntityId { get; set; }

        public string UserId { get; set; }

        public PlatformType PlatformType { get; set; }

        public short? PhaseId { get; set; }

        public DateTimeOffset CreatedDate { get; set; }
    }
}
