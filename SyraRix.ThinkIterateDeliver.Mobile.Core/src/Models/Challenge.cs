/*
 * Challenge record exchanged as JSON, holding its description, phase, counters, state flags and
 * date range. Properties marked JsonIgnore are client-side only. They hold user-specific flags and
 * creator display data set after loading, plus values computed from the serialized ones, such as
 * the urgency check and the phase timeline.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Extensions;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Enums;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.Main;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models
{
    public class Challenge : SyncModel
    {
        [JsonProperty(PropertyName = "name")]
        public string Name { get; set; }

        [JsonProperty(PropertyName = "description")]
        public string Description { get; set; }

        [JsonProperty(PropertyName = "departmentId")]
        public string DepartmentId { get; set; }

        [JsonProperty(PropertyName = "fieldId")]
        public string FieldId { get; set; }

        [JsonProperty(PropertyName = "processType")]
        public ProcessTypes ProcessType { get; set; }

        /// <summary>
        /// The JSON field challengePhase is read into Stage; keep the attribute if the property is
        /// renamed.
        /// </summary>
        [JsonProperty(PropertyName = "challengePhase")]
        public ChallengePhases Stage { get; set; }

        [JsonProperty(PropertyName = "imgUrl")]
        public string ImgUrl { get; set; }

        [JsonProperty(PropertyName = "createdBy")]
        public string CreatedBy { get; set; }

        [JsonProperty(PropertyName = "ideasCount")]
        public int IdeasCount { get; set; }

        [JsonProperty(PropertyName = "attachmentsCount")]
        public int AttachmentsCount { get; set; }

        [JsonProperty(PropertyName = "commentsCount")]
        public int CommentsCount { get; set; }

        [JsonProperty(PropertyName = "contributorsCount")]
        public int ContributorsCount { get; set; }

        [JsonProperty(PropertyName = "isClosed")]
        public bool IsClosed { get; set; }

        /// <summary>
        /// On-hold state arrives both as OnHoldStatus and as the separate IsOnHold flag;
        /// IsUrgentAvailable reads only IsOnHold.
        /// </summary>
        [JsonProperty(PropertyName = "onHoldStatus")]
        public ChallengeOnHoldStatuses OnHoldStatus { get; set; }

        [JsonProperty(PropertyName = "isUrgent")]
        public bool IsUrgent { get; set; }

        /// <summary>
        /// JSON totalUserCount fills TotalUsersCount; the two names differ in plural.
        /// </summary>
        [JsonProperty(PropertyName = "totalUserCount")]
        public int TotalUsersCount { get; set; }

        [JsonIgnore]
        public string UrgentText => null;

        [JsonIgnore]
        public string Author { get; set; }

        [JsonIgnore]
        public bool IsVoted { get; set; }

        [JsonIgnore]
        public VotingTypes VotingTypeCurrentSubStage { get; set; }

        [JsonProperty(PropertyName = "assignedUserCount")]
        public int AssignedUserCount { get; set; }

        [JsonProperty(PropertyName = "isPublic")]
        public bool IsPublic { get; set; }

        [JsonProperty(PropertyName = "isExternal")]
        public bool IsExternal { get; set; }

        [JsonProperty(PropertyName = "isOnHold")]
        public bool IsOnHold { get; set; }

        /// <summary>
        /// Plain DateTime, unlike the DateTimeOffset timestamps on the item models.
        /// </summary>
        [JsonProperty(PropertyName = "startDate")]
        public DateTime StartDate { get; set; }

        [JsonProperty(PropertyName = "endDate")]
        public DateTime EndDate { get; set; }

        [JsonProperty(PropertyName = "activeSubStageId")]
        public string ActiveSubStageId { get; set; }

        /// <summary>
        /// True only when urgent and not on hold: IsUrgent true with IsOnHold true gives false.
        /// </summary>
        [JsonIgnore]
        public bool IsUrgentAvailable => !IsOnHold && IsUrgent;

        /// <summary>
        /// Phase list set by the client; it is not serialized and stays null until assigned.
        /// </summary>
        [JsonIgnore]
        public List<ChallengePhases> AvailablePhases { get; set; }

        /// <summary>
        /// Computed by the GetTimeline extension on every read, so it is neither cached nor
        /// serialized.
        /// </summary>
        [JsonIgnore]
        public ChallengePhasesDuration ChallengePhasesDuration => this.GetTimeline();

        [JsonIgnore]
        public bool NeedJoinChallenge { get; set; }

        [JsonIgnore]
        public bool IsNotShareToChallenge { get; set; }

        [JsonIgnore]
        public bool IsAssignedToUser { get; set; }

        [JsonIgnore]
        public string CreatorAvatarUrl { get; set; }

        [JsonIgnore]
        public string CreatorJobTitle { get; set; }
    }
}
