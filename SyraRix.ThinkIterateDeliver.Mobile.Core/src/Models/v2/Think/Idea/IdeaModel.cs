/*
 * Editable idea fields: title, description, challenge, attachments, cover, image URL, row version
 * and template answers.
 */
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.DraftIdeas;
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models.v2.Think.Idea
{
    public class IdeaModel
    {
        /// <summary>
        /// All three lists start empty so callers can add items directly.
        /// </summary>
        public IdeaModel()
        {
            Attachments = new List<AttachmentModel>();
            Tags = new List<IdNamePairModel>();
            TemplateAnswers = new List<IdeaTemplateAnswerModel>();
        }

        public Guid Id { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public Guid ChallengeId { get; set; }
        public List<AttachmentModel> Attachments { get; set; }
        public CoverModel Cover { get; set; }
        public string ImgUrl { get; set; }
        public byte[] RowVersion { get; set; }
        public List<IdeaTemplateAnswerModel> TemplateAnswers { get; set; }

        /// <summary>
        /// Tags and AttachmentsCount are kept in memory only; Newtonsoft neither writes nor reads
        /// them.
        /// </summary>
        [JsonIgnore]
        public List<IdNamePairModel> Tags { get; set; }

        [JsonIgnore]
        public int AttachmentsCount { get; set; }
    }
}
