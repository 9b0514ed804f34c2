/*
 * Base record for synced entities. Each new instance gets a fresh Guid string in hyphenated form
 * as its Id. Server timestamps, version and the deleted flag map to lowercase JSON keys. A record
 * counts as pushed once it holds any version bytes, and the derived and error fields stay out of
 * JSON.
 */
using System;
using Newtonsoft.Json;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Extensions;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models
{
    public class SyncModel
    {
        /// <summary>
        /// When JSON that carries an id is deserialized, the stored value replaces this generated
        /// Guid after construction.
        /// </summary>
        public SyncModel()
        {
            this.Id = System.Guid.NewGuid().ToString("D");
        }

        public string Id { get; set; }

        [JsonProperty(PropertyName = "createdAt")]
        public DateTimeOffset CreatedAt { get; set; }

        [JsonProperty(PropertyName = "updatedAt")]
        public DateTimeOffset UpdatedAt { get; set; }

        [JsonProperty(PropertyName = "version")]
        public byte[] Version { get; set; }

        [JsonProperty(PropertyName = "deleted")]
        public bool Deleted { get; set; }

        [JsonIgnore]
        public bool IsPushedToServer => this.Version != null;

        /// <summary>
        /// Formats only the DateTime part, so the offset is dropped before the relative text is
        /// built.
        /// </summary>
        [JsonIgnore]
        public virtual string CreatedAtRelativeInfo => CreatedAt.DateTime.ToRelativeDate();

        // Filled by SyncHandler when the server rejects a pushed operation; not table columns.
        [JsonIgnore]
        public string EntityName { get; set; }

        [JsonIgnore]
        public Guid EntityId { get; set; }

        [JsonIgnore]
        public string RequestMethod { get; set; }

        [JsonIgnore]
        public string ErrorMessage { get; set; }
    }
}
