/*
 * Links one user to one group as a syncable record; the JsonProperty attributes fix the camel-case
 * JSON key that each property uses.
 */
using Newtonsoft.Json;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models;

public class UserGroup : SyncModel
{
    [JsonProperty(PropertyName = "userId")]
    public string UserId { get; set; }

    [JsonProperty(PropertyName = "groupId")]
    public string GroupId { get; set; }

    [JsonProperty(PropertyName = "createdBy")]
    public string CreatedBy { get; set; }

    [JsonProperty(PropertyName = "modifiedBy")]
    public string ModifiedBy { get; set; }
}
