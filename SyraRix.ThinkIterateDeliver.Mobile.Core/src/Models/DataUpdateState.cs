/*
 * Wraps a map from string keys to DateTime values. The parameterless constructor starts it empty.
 * The other constructor stores the dictionary it is given, by reference, and that dictionary may
 * be null.
 */
using System;
using System.Collections.Generic;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models
{
    public class DataUpdateState
    {
        public Dictionary<string, DateTime> DataUpdateStateDict { get; set; }

        public DataUpdateState()
        {
            DataUpdateStateDict = new Dictionary<string, DateTime>();
        }

        public DataUpdateState(Dictionary<string, DateTime> dataUpdateState)
        {
            DataUpdateStateDict = dataUpdateState;
        }
    }
}
