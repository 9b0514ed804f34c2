/*
 * Reports billing status: an integer duration, a plan type and whether it is a trial.
 */
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Enums;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Billing
{
    public class PaymentStatusInfo
    {
        public int Duration { get; set; }

        public PlanTypes PlanType { get; set; }

        public bool IsTrial { get; set; }
    }
}
