/*
 * Pairs a hashtag's Guid id with its name. It has no behaviour.
 */
using System;
using MvvmCross.Commands;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models
{
    public class HashTagModel
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
    }
}
