/*
 * Describes one voting criterion of a sub-stage, with its weight and the labels shown at the two
 * ends of its scale. Members marked JsonIgnore are display or result values that Newtonsoft
 * neither writes nor reads.
 */
using Newtonsoft.Json;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Enums;
using System;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models
{
    public class ChallengeVotingCriteria
    {
        public string Id { get; set; }

        public string SubStageId { get; set; }

        public string Name { get; set; }

        public VotingCriteriaTypes CriteriaType { get; set; }

        public bool IsRequired { get; set; }

        public decimal Weight { get; set; }

        /// <summary>
        /// Math.Round on a decimal rounds half to even, so a Weight of 2.5 shows as "2" and 3.5
        /// shows as "4".
        /// </summary>
        [JsonIgnore]
        public string WeightRounded => Math.Round(Weight).ToString();

        public string GoodDescription { get; set; }

        public string BadDescription { get; set; }

        /// <summary>
        /// A null or empty GoodDescription falls back to "Max", giving "Max:"; otherwise "Great"
        /// gives "Great:".
        /// </summary>
        [JsonIgnore]
        public string GoodDescriptionFormated => $"{(!string.IsNullOrEmpty(GoodDescription) ? GoodDescription : "Max")}:";

        [JsonIgnore]
        public string BadDescriptionFormated => $"{(!string.IsNullOrEmpty(BadDescription) ? BadDescription : "Min")}:";

        [JsonIgnore]
        public double Votes { get; set; }

        [JsonIgnore]
        public double YourScore { get; set; }

        [JsonIgnore]
        public double GeneralScore { get; set; }
    }
}
