/*
 * Minimal pairing of a Guid id with a name.
 */
using System;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models.DraftIdeas
{
    public class IdNamePairModel
    {
        public Guid Id { get; set; }

        public string Name { get; set; }
    }
}
