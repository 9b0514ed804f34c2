/*
 * Declares reading payment status, getting the billing contact email synchronously, and sending a
 * user message to an administrator.
 */
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Billing;
using System.Threading.Tasks;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices.Interfaces
{
    public interface IBillingService
    {
        Task<PaymentStatusInfo> GetPaymentStatusInfo();

        string GetContactBillingEmail();

        Task<bool> ContactToAdmin(string userMessage);
    }
}
