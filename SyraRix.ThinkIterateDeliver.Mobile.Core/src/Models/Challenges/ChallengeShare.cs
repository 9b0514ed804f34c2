/*
 * Sync record sharing a challenge sub-stage, carrying user and group ids, responsible and creator
 * flags, a tenant number and audit fields. Each property maps to a fixed JSON name through
 * JsonProperty.
 */
using Newtonsoft.Json;
using System;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Challenges
{
    public class ChallengeShare : SyncModel
    {
        [JsonProperty(PropertyName = "challengeId")]
        public string ChallengeId { get; set; }

        [JsonProperty(PropertyName = "subStageId")]
        public string SubStageId { get; set; }

        [JsonProperty(PropertyName = "userId")]
        public string UserId { get; set; }

        [JsonProperty(PropertyName = "groupId")]
        public string GroupId { get; set; }

        [JsonProperty(PropertyName = "isResponsible")]
        public bool IsResponsible { get; set; }

        [JsonProperty(PropertyName = "isCreator")]
        public bool IsCreator { get; set; }

        /// <summary>
        /// The JSON name keeps its underscore, "tenant_Id", unlike the plain camelCase names
        /// elsewhere in this type.
        /// </summary>
        [JsonProperty(PropertyName = "tenant_Id")]
        public int Tenant_Id { get; set; }

        [JsonProperty(PropertyName = "createdBy")]
        public string CreatedBy { get; set; }

        /// <summary>
        /// Both audit dates are DateTimeOffset, so any offset in the JSON is kept.
        /// </summary>
        [JsonProperty(PropertyName = "createdDate")]
        public DateTimeOffset CreatedDate { get; set; }

        [JsonProperty(PropertyName = "modifiedBy")]
        public string ModifiedBy { get; set; }

        [JsonProperty(PropertyName = "modifiedDate")]
        public DateTimeOffset ModifiedDate { get; set; }
    }
}
