/*
 * A template question with a name, metric name, order and data type, plus two display labels.
 */
using Newtonsoft.Json;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Enums;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models.v2.Think.Idea
{
    public class IdeaTemplateBasicModel
    {
        public System.Guid Id { get; set; }
        public string Name { get; set; }
        public string MetricName { get; set; }
        public int Order { get; set; }
        public IdeaTemplateDataTypes DataType { get; set; }

        [JsonIgnore]
        public string DisplayMetricName
        {
            get
            {
                // For MetricName "kg" this gives "(kg)"; a null name gives "()".
                return "(" + MetricName + ")";
            }
        }

        [JsonIgnore]
        public string FormDisplayMetricName
        {
            get
            {
                // No space is added, so "Weight" and "kg" give "Weight(kg)".
                return Name + "(" + MetricName + ")";
            }
        }
    }
}
