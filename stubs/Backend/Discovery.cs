// Part of the plain stand-in of the platform's servers: organization discovery by email, the tenant configuration, demo requests and the web pages the app opens.
using System;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json.Linq;

namespace Backend
{
    /// <summary>
    /// Registers the discovery and tenant endpoints and three static HTML pages. Organizations
    /// needs no sign-in but does need a valid application secret. It lists the organizations of a
    /// known user or, for an unknown email, those whose active single sign-on names the email's
    /// domain, and it points every service URL at this server's base URL. UsesSso accepts any
    /// domain when an active configuration lists none.
    /// </summary>
    public static class Discovery
    {
        public static void Map(WebApplication app)
        {
            app.On("GET", "/api/organization", Organizations, anonymous: true);
            app.On("GET", "/api/TenantConfig/tenantconfig", TenantConfig);
            app.On("POST", "/api/RequestDemo/requestdemo", c =>
            {
                if (string.IsNullOrWhiteSpace(c.S("email"))) return Web.Bad("An email is required");
                Store.Inbox.Add(new JObject { ["Type"] = "DemoRequest", ["Received"] = Store.Now, ["Request"] = c.Body });
                Console.Error.WriteLine($"[backend] demo requested by {c.S("email")}");
                return true;
            }, anonymous: true);
            foreach (var page in new[] { "data-processing", "privacy-policy", "terms" })
                app.MapGet("/" + page, () => Results.Content($"<!DOCTYPE html><html><body><h1>{page}</h1><p>The {page.Replace('-', ' ')} text of the platform.</p></body></html>", "text/html"));
        }

        public static bool UsesSso(Org org, string email)
        {
            var domain = email?.Split('@').LastOrDefault() ?? "";
            return org.Sso is { IsActive: true } sso && (sso.AllowedDomains.Count == 0 || sso.AllowedDomains.Any(d => string.Equals(d.TrimStart('@'), domain, StringComparison.OrdinalIgnoreCase)));
        }

        // The organizations an email belongs to, or whose single sign-on covers its domain; every URL is this server's own.
        private static object Organizations(Ctx c)
        {
            if (!Identity.SecretOk(c)) return Web.Error(401, "Unknown application secret");
            var email = c.Query("email") ?? "";
            if (!email.Contains('@')) return Web.Bad("A valid email is required");
            var user = Store.UserByEmail(email);
            var orgs = Store.Data.Organizations.Where(o => user != null ? user.Orgs.Contains(o.Key, StringComparer.OrdinalIgnoreCase) : o.Sso != null && UsesSso(o, email) && o.Sso.AllowedDomains.Count > 0);
            return new JArray(orgs.Select(o => new JObject
            {
                ["Id"] = o.Id, ["CreatedDate"] = new DateTimeOffset(2017, 1, 2, 0, 0, 0, TimeSpan.Zero), ["Name"] = o.Name, ["Description"] = o.Description,
                ["Key"] = o.Key, ["Email"] = o.Email, ["LogoUrl"] = o.LogoUrl, ["IsActiveOrganizationIdentity"] = o.Sso?.IsActive == true,
                ["OrganizationIdentities"] = o.Sso == null ? new JArray() : new JArray(new JObject
                {
                    ["AllowedDomains"] = new JArray(o.Sso.AllowedDomains), ["Configuration"] = JObject.FromObject(o.Sso.Configuration),
                    ["IdentityType"] = 1, ["IsActive"] = o.Sso.IsActive
                }),
                ["Environment"] = new JObject { ["Name"] = o.EnvironmentName, ["TokenService"] = c.BaseUrl, ["MobileService"] = c.BaseUrl, ["RootApp"] = c.BaseUrl },
                ["IsSignUpEnabled"] = o.IsSignUpEnabled, ["IsFacebookOpenIdEnabled"] = o.IsFacebookOpenIdEnabled,
                ["IsGoogleOpenIdEnabled"] = o.IsGoogleOpenIdEnabled, ["IsAppleIdEnabled"] = o.IsAppleIdEnabled, ["Type"] = o.Type.ToString()
            }));
        }

        private static object TenantConfig(Ctx c) => new JObject
        {
            ["Id"] = c.Org.Key,
            ["notificationHubName"] = "", // no push hub here: the app then registers nothing
            ["notificationHubConnectionString"] = "",
            ["chatUrl"] = c.BaseUrl,
            ["namingConfig"] = c.Org.Naming,
            ["billingBaseUrl"] = c.BaseUrl,
            ["contactBillingEmail"] = c.Org.ContactBillingEmail,
            ["tenantApiUrl"] = c.BaseUrl,
            ["WebJobUrl"] = c.BaseUrl,
            ["SearchUrl"] = c.BaseUrl
        };
    }
}
