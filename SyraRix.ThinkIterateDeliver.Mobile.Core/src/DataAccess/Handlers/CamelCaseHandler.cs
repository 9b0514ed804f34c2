/*
 * Capitalizes id, updatedAt and challengeId in the request URI before passing the request on.
 */
using System;
using System.Text.RegularExpressions;
using System.Net.Http;
using MvvmCross;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Config;
using System.Threading.Tasks;
using System.Threading;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.DataAccess.Handlers
{
    public class CamelCaseHandler : DelegatingHandler
    {
        protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            var all = request.RequestUri.ToString();
            // Matches id only when it sits between non-word characters. E.g. "(id eq" becomes "(Id
            // eq", while "userid" is left alone. Matches do not overlap, so in "/id/id/" only the
            // first is changed.
            all = Regex.Replace(all, @"[\W\s]id[\W\s]", Modify);
            // These plain replacements apply anywhere in the URI, including inside values.
            request.RequestUri = new Uri(all.Replace("updatedAt", "UpdatedAt")
                                            .Replace("challengeId", "ChallengeId"));

            return base.SendAsync(request, cancellationToken);
        }

        private static string Modify(Match match)
        {
            return match.Value.Replace("id", "Id");
        }
    }
}
