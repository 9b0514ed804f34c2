/*
 * Describes a category with id, name, group name, sort order, enabled flag and description.
 */
using System;
using Newtonsoft.Json;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Categories
{
    public class Category
    {
        public Guid Id { get; set; }

        public string Name { get; set; }

        public string GroupName { get; set; }

        public int Order { get; set; }

        public bool IsEnabled { get; set; }

        public string Description { get; set; }

        /// <summary>
        /// Newtonsoft.Json ignores IsSelected, so it holds local selection state only.
        /// </summary>
        [JsonIgnore]
        public bool IsSelected { get; set; }
    }
}
