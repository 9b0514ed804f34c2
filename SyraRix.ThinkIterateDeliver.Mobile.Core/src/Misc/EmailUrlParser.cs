/*
 * Turns a link from an email into a push-navigation address and registers it as a singleton in the
 * MvvmCross IoC container for later lookup. ParseAndRegisterUrl does nothing for an empty link, or
 * when no logged-in user with a UID is stored. Otherwise it always registers an address, and that
 * is an EmptyAddress when the link leads nowhere. ParseLink takes the challenge id and workflow
 * from the path and the post, comment and reply ids from the query, and ParsedMailLink decides
 * which kind of target those ids describe.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MvvmCross;
using SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Misc
{
    public class EmailUrlParser
    {
        public static void ParseAndRegisterUrl(string mailLink)
        {
            if (string.IsNullOrEmpty(mailLink))
                return;

            // The login check runs before parsing, so links opened while signed out are dropped
            // rather than stored.
            var secureStorageService = Mvx.IoCProvider.Resolve<ISecureStorageService>();
            if (!(secureStorageService.LoginInfo != null && !string.IsNullOrEmpty(secureStorageService.LoginInfo.UID)))
                return;

            var registerAddress = ParseLink(mailLink);
            // Starts as EmptyAddress so that the DoNotNavigate case, and any type without a case,
            // still registers a value.
            var pushAddress = (PushNavigationAddressBase)new EmptyAddress();
            switch (registerAddress.NavigateTo)
            {
                case NavigationAddressType.NavigateToChallenge:
                case NavigationAddressType.NavigateToAboutChallengePage:
                    pushAddress = new NavigateToChallengeAddress(registerAddress.ChallengeId);
                    break;
                case NavigationAddressType.NavigateToIdea:
                    pushAddress = new NavigateToIdeaAddress(registerAddress.ChallengeId, registerAddress.PostId);
                    break;
                case NavigationAddressType.NavigateToSuggestion:
                    pushAddress = new NavigateToSuggestionAddress(registerAddress.ChallengeId, registerAddress.PostId);
                    break;
                case NavigationAddressType.NavigateToIdeaComment:
                    pushAddress = new NavigateToIdeaCommentAddress(registerAddress.ChallengeId, registerAddress.PostId, registerAddress.CommentId);
                    break;
                case NavigationAddressType.NavigateToIdeaCommentReply:
                    pushAddress = new NavigateToIdeaCommentReplyAddress(registerAddress.ChallengeId, registerAddress.PostId, registerAddress.CommentId, registerAddress.ReplyId);
                    break;
                case NavigationAddressType.NavigateToSuggestionComment:
                    pushAddress = new NavigateToSuggestionCommentAddress(registerAddress.ChallengeId, registerAddress.PostId, registerAddress.CommentId);
                    break;
                case NavigationAddressType.NavigateToSuggestionCommentReply:
                    pushAddress = new NavigateToSuggestionCommentReplyAddress(registerAddress.ChallengeId, registerAddress.PostId, registerAddress.CommentId, registerAddress.ReplyId);
                    break;
                case NavigationAddressType.DoNotNavigate:
                    break;
            }

            Mvx.IoCProvider.RegisterSingleton<PushNavigationAddressBase>(pushAddress);
        }

        private static ParsedMailLink ParseLink(string mailLink)
        {
            var parsedLink = new ParsedMailLink();
            try
            {
                var uri = new Uri(mailLink);
                var segmentsList = uri.Segments.ToList();
                if (segmentsList.Any())
                {
                    var indexOfChallenge = segmentsList.IndexOf("challenge/");
                    if (indexOfChallenge != -1)
                    {
                        parsedLink.ChallengeId = segmentsList[indexOfChallenge + 1].Replace("\\", "").Replace("/", "");
                        var indexOfWorkFlow = segmentsList.IndexOf("workflow/");
                        if (indexOfWorkFlow != -1)
                        {
                            parsedLink.Workflow = segmentsList[indexOfWorkFlow + 1].Replace("\\", "").Replace("/", "");
                        }

                        // "about" has no trailing slash, so it only matches as the final path
                        // segment. When present, it overrides any workflow read above.
                        indexOfWorkFlow = segmentsList.IndexOf("about");
                        if (indexOfWorkFlow != -1)
                        {
                            parsedLink.Workflow = "about";
                        }
                    }

                    // Query pairs are split on '&' and '=' with no URL decoding, and the leading
                    // '?' is stripped from the first key. A pair whose value holds another '=' is
                    // skipped. A repeated key makes Add throw, and the catch turns that into an
                    // empty result.
                    var queryOfLink = uri.Query.Split('&');
                    var argumentsOfQuery = new Dictionary<string, string>();
                    foreach (var q in queryOfLink)
                    {
                        var splitedQuery = q.Split('=');
                        if (splitedQuery.Count() == 2)
                        {
                            argumentsOfQuery.Add(splitedQuery[0].Replace("?", ""), splitedQuery[1]);
                        }
                    }

                    // A missing key leaves the field null.
                    argumentsOfQuery.TryGetValue("postId", out parsedLink.PostId);
                    argumentsOfQuery.TryGetValue("commentId", out parsedLink.CommentId);
                    argumentsOfQuery.TryGetValue("replyId", out parsedLink.ReplyId);
                }
            }
            catch (Exception e)
            {
                Logger.LogError("EmailUrlParser ParseLink Failed to parse link: ", e);
                return new ParsedMailLink();
            }

            return parsedLink;
        }

        /// <summary>
        /// Uses plain fields rather than properties so that TryGetValue can write into them through
        /// out.
        /// </summary>
        private class ParsedMailLink
        {
            public string ChallengeId;
            public string Workflow;
            public string PostId;
            public string CommentId;
            public string ReplyId;

            public NavigationAddressType NavigateTo => GetNavigateTo();

            public enum NavigateToType
            {
                InvalidLink,
                Challenge,
                ChallengeWithSpecificPhase,
                Idea,
                Comment,
                Reply,
            }

            /// <summary>
            /// Checks from most to least specific. A reply needs all four ids, a comment needs the
            /// comment, post and challenge ids, and a post needs only its own id. A challenge goes
            /// to the challenge page unless the workflow is "about". At each post level, a learn
            /// workflow picks the suggestion variant and any other workflow the idea variant.
            /// Example: a ReplyId with no CommentId drops through to the post check.
            /// </summary>
            private NavigationAddressType GetNavigateTo()
            {
                if (!string.IsNullOrEmpty(ReplyId) && !string.IsNullOrEmpty(CommentId) &&
                    !string.IsNullOrEmpty(PostId) && !string.IsNullOrEmpty(ChallengeId))
                {
                    if (!IsLearnWorkflow)
                    {
                        return NavigationAddressType.NavigateToIdeaCommentReply;
                    }
                    return NavigationAddressType.NavigateToSuggestionCommentReply;
                }
                if (!string.IsNullOrEmpty(CommentId) && !string.IsNullOrEmpty(PostId) &&
                    !string.IsNullOrEmpty(ChallengeId))
                {
                    if (!IsLearnWorkflow)
                    {
                        return NavigationAddressType.NavigateToIdeaComment;
                    }
                    return NavigationAddressType.NavigateToSuggestionComment;
                }

                if (!string.IsNullOrEmpty(PostId))
                {
                    if (!IsLearnWorkflow)
                    {
                        return NavigationAddressType.NavigateToIdea;
                    }

                    return NavigationAddressType.NavigateToSuggestion;
                }

                if (!string.IsNullOrEmpty(ChallengeId))
                {
                    if (string.IsNullOrEmpty(Workflow))
                    {
                        return NavigationAddressType.NavigateToChallenge;
                    }
                    if (Workflow == "about")
                    {
                        return NavigationAddressType.NavigateToAboutChallengePage;
                    }
                    return NavigationAddressType.NavigateToChallenge;
                }

                return NavigationAddressType.DoNotNavigate;
            }

            /// <summary>
            /// The comparison is case-insensitive, and a null workflow counts as not learn.
            /// </summary>
            private bool IsLearnWorkflow => Workflow?.ToLowerInvariant() == "learn";
        }
    }
}
