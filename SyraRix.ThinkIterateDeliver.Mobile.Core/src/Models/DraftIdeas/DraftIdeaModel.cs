/*
 * Draft idea with id, title, description and an optional challenge id. Tags, image URL and
 * attachment count are not serialized, and Tags starts empty.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models.DraftIdeas
{
    public class DraftIdeaModel
    {
        public DraftIdeaModel()
        {
            Tags = new List<IdNamePairModel>();
        }

        public Guid Id { get; set; }

        public string Title { get; set; }

        public string Description { get; set; }

        public Guid? ChallengeId { get; set; }

        /// <summary>
        /// Newtonsoft.Json reads and writes this byte array as a base64 string.
        /// </summary>
        public byte[] RowVersion { get; set; }

        [JsonIgnore]
        public List<IdNamePairModel> Tags { get; set; }

        [JsonIgnore]
        public string ImgUrl { get; set; }

        [JsonIgnore]
        public int AttachmentsCount { get; set; }
    }
}
