/*
 * One answer to an idea template question, holding text and an optional metric number.
 */
using System;
using Newtonsoft.Json;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models.v2.Think.Idea
{
    public class IdeaTemplateAnswerModel
    {
        public Guid Id { get; set; }
        public Guid QuestionId { get; set; }
        public string QuestionValue { get; set; }
        public decimal? MetricValue { get; set; }
        public byte[] RowVersion { get; set; }

        public IdeaTemplateBasicModel Question { get; set; }

        [JsonIgnore]
        public string DisplayMetricValue
        {
            get
            {
                // A null metric shows as an empty string. A value keeps its decimal scale, so
                // 12.50 shows as "12.50" in the current culture.
                if (MetricValue.HasValue)
                {
                    return MetricValue.Value.ToString();
                }

                return string.Empty;
            }
        }
    }
}
