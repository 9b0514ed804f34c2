/*
 * Groups categories under a named, ordered heading that can be enabled or disabled.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Categories
{
    public class CategoryGroup
    {
        public string Id { get; set; }

        public string Name { get; set; }

        public ICollection<Category> Categories { get; set; }

        public int Order { get; set; }

        public bool IsEnabled { get; set; }

        /// <summary>
        /// Gives 48 per category, e.g. 3 categories give 144; it throws if Categories is null, and
        /// DisplayName below throws if Name is null.
        /// </summary>
        [JsonIgnore]
        public float ContentHeight => Categories.Count * 48;

        [JsonIgnore]
        public string DisplayName => Name.ToUpper();
    }
}
