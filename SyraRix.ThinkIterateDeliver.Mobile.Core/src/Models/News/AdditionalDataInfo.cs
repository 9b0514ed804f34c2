/*
 * Extra payload for a news event: sub-stage list, event time and a string id.
 */
using System;
using System.Collections.Generic;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models.News
{
    public class AdditionalDataInfo
    {
        public List<SubStageInfo> Stages { get; set; }
        public DateTimeOffset EventDateUtc { get; set; }
        public string Id { get; set; }
    }
}
