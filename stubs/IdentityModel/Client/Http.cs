// Helper for the IdentityModel stand-in: the one HttpClient and the form posts the token, revocation and discovery requests make.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace IdentityModel.Client
{
    internal static class Http
    {
        public static readonly HttpClient Client = new HttpClient();

        // Adds the members of an anonymous object or the entries of a string dictionary to a form.
        public static void AddExtra(IDictionary<string, string> form, object extra)
        {
            if (extra == null) return;
            if (extra is IEnumerable<KeyValuePair<string, string>> pairs)
                foreach (var p in pairs) form[p.Key] = p.Value;
            else
                foreach (var p in extra.GetType().GetProperties())
                    form[p.Name] = p.GetValue(extra)?.ToString();
        }

        public static async Task<(System.Net.HttpStatusCode Status, string Reason, string Body, bool Ok)> PostFormAsync(
            string address, IDictionary<string, string> form, CancellationToken cancellationToken)
        {
            var content = new FormUrlEncodedContent(form.Where(p => p.Value != null));
            using var response = await Client.PostAsync(address, content, cancellationToken).ConfigureAwait(false);
            var body = await response.Content.ReadAsStringAsync(cancellationToken).ConfigureAwait(false);
            return (response.StatusCode, response.ReasonPhrase, body, response.IsSuccessStatusCode);
        }
    }
}
