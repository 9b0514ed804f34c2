/*
 * Turns a deliver-project stage into upper-case display text.
 */
using System;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Enums
{
    public static class DeliverProjectStagesExtensions
    {
        public static string ToFormatedString(this DeliverProjectStages stage)
        {
            // InProgress gets a spaced label, so the result is "IN PROGRESS" rather than
            // "INPROGRESS".
            if (stage == DeliverProjectStages.InProgress)
            {
                return "In Progress".ToUpper();
            }

            // Every other stage uses its enum member name, upper-cased.
            return stage.ToString().ToUpper();
        }
    }
}
