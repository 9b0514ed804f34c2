// Part of the plain stand-in of the platform's servers: billing. The payment status is always an unpaid trial whose days left are counted from the organization's trial start.
using System;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Newtonsoft.Json.Linq;

namespace Backend
{
    public static class Billing
    {
        public static void Map(WebApplication app)
        {
            app.On("GET", "/api/payment/status", c => new JObject
            {
                ["Duration"] = DaysLeft(c.Org), ["PlanType"] = c.Org.PlanType, ["IsTrial"] = true
            });
            app.On("POST", "/api/payment/contactadmin", c =>
            {
                var message = c.Body?.Type == JTokenType.String ? c.Body.ToString() : c.S("message");
                if (string.IsNullOrWhiteSpace(message)) return Web.Bad("The message is empty");
                var admins = Store.OrgUsers(c.Org.Key).Where(u => u.Roles.Contains("ITAdmin")).Select(u => u.Email).ToList();
                Store.Inbox.Add(new JObject { ["Type"] = "ContactAdmin", ["From"] = c.Me.Email, ["To"] = new JArray(admins), ["Message"] = message, ["Received"] = Store.Now });
                Console.Error.WriteLine($"[backend] {c.Me.Email} wrote to the admins of {c.Org.Key} ({string.Join(", ", admins)}): {message}");
                return true;
            });
        }

        // Days of the trial left today, never below zero.
        public static int DaysLeft(Org org) => Math.Max(0, org.TrialDays - (int)(Store.Today - org.TrialStart.Date).TotalDays);
    }
}
