/*
 * Reads the claims of a JWT (access or identity token) from its payload. Nothing is verified here:
 * the tokens come straight from the token service over its own connection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Newtonsoft.Json.Linq;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Security
{
    public class TokenClaims
    {
        public const string Subject = "sub";
        public const string Email = "email";
        public const string Name = "name";
        public const string Role = "role";
        public const string OrgId = "org_id";
        public const string OrgType = "org_type";
        public const string GdprApproved = "gdpr_approved";
        public const string IsPaid = "is_paid";

        /// <summary>
        /// Never null: a missing or unreadable token yields an empty object, so every reader
        /// returns an empty or default value.
        /// </summary>
        private readonly JObject _claims;

        public TokenClaims(JObject claims)
        {
            _claims = claims ?? new JObject();
        }

        public static TokenClaims FromJwt(string jwt)
        {
            // A null token, or one with fewer than two dot-separated parts, gives empty claims.
            var parts = jwt?.Split('.');
            if (parts == null || parts.Length < 2)
            {
                return new TokenClaims(null);
            }

            // The payload is base64url, so '-' and '_' map back to '+' and '/'. Padding then
            // restores a multiple of four: length 10 gets two '=', while length 12 gets none.
            var payload = parts[1].Replace('-', '+').Replace('_', '/');
            payload = payload.PadRight(payload.Length + (4 - payload.Length % 4) % 4, '=');
            try
            {
                return new TokenClaims(JObject.Parse(Encoding.UTF8.GetString(Convert.FromBase64String(payload))));
            }
            catch (Exception ex) when (ex is FormatException || ex is Newtonsoft.Json.JsonException)
            {
                // Only bad base64 or bad JSON are caught; other exceptions reach the caller.
                Logger.LogError("Token payload is not JSON: ", ex);
                return new TokenClaims(null);
            }
        }

        /// <summary>
        /// Claims of the first token, falling back to the second for claims the first lacks.
        /// </summary>
        public TokenClaims Merge(TokenClaims other)
        {
            // The other token is cloned and this token's claims are merged over it, so this side
            // wins. Arrays are replaced whole: access roles [a] over identity roles [b, c] give
            // [a].
            var merged = (JObject)other._claims.DeepClone();
            merged.Merge(_claims, new JsonMergeSettings { MergeArrayHandling = MergeArrayHandling.Replace });
            return new TokenClaims(merged);
        }

        public string Get(string name)
        {
            var token = _claims[name];
            // An array claim yields its first element.
            return token is JArray array ? array.FirstOrDefault()?.ToString() : token?.ToString();
        }

        public IList<string> GetAll(string name)
        {
            var token = _claims[name];
            if (token == null)
            {
                return new List<string>();
            }
            // A single value becomes a one-element list.
            return token is JArray array ? array.Select(x => x.ToString()).ToList() : new List<string> { token.ToString() };
        }

        public bool GetBool(string name)
        {
            // Only text that parses as true counts, with case ignored. So "true" and a JSON true
            // pass, while "1" or a missing claim give false.
            return bool.TryParse(Get(name), out var value) && value;
        }

        public long GetLong(string name)
        {
            // A missing or non-numeric claim gives 0.
            return long.TryParse(Get(name), out var value) ? value : 0;
        }
    }
}
