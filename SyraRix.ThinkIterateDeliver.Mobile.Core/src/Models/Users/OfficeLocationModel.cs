/*
 * Office location with Guid id, name, address, and latitude and longitude stored as strings.
 */
using System;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Users
{
    public class OfficeLocationModel
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public string Address { get; set; }
        public string Latitude { get; set; }
        public string Longitude { get; set; }
    }
}
