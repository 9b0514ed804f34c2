/*
 * One challenge sub-stage as reported in news data.
 */
using System;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models.News
{
    public class SubStageInfo
    {
        /// <summary>
        /// Id is a string, while StageId, Phase and RoundIndex are shorts.
        /// </summary>
        public string Id { get; set; }
        public short StageId { get; set; }
        public int Order { get; set; }
        public int Index { get; set; }
        public short Phase { get; set; }
        /// <summary>
        /// StartDate and EndDate may be null.
        /// </summary>
        public DateTime? StartDate { get; set; }
        public DateTime? EndDate { get; set; }
        public short RoundIndex { get; set; }
    }
}
