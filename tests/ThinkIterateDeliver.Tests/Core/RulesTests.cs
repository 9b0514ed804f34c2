/*
 * Checks, without server or harness, the rules behind the email validator, the idea and suggestion
 * sort extensions, and the size, plural and count converters, by calling them directly.
 */
using System;
using System.Globalization;
using System.Linq;
using SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices.Extensions;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Misc;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ValueConverters;
using Xunit;

namespace ThinkIterateDeliver.Tests.Core
{
    // Rules the enrollment, list and detail jobs rest on, that need no server.
    public class RulesTests
    {
        [Theory]
        [InlineData("ann@acme.example", true)]
        [InlineData("first.last+tag@sub.acme.example", true)]
        [InlineData("", false)]
        [InlineData("ann@", false)]
        [InlineData("ann acme.example", false)]
        [InlineData("ann@acme", false)]
        public void EmailValidator_accepts_only_well_formed_addresses(string email, bool valid)
        {
            // Only the address is passed, so the default size applies. A plus tag and subdomain
            // pass; empty, no domain, no "@" and a domain without a dot fail.
            Assert.Equal(valid, new EmailValidator(email).IsValid());
        }

        [Fact]
        public void EmailValidator_refuses_addresses_longer_than_the_size()
        {
            Assert.True(new EmailValidator("ab@acme.example", 15).IsValid());
            Assert.False(new EmailValidator("abc@acme.example", 15).IsValid());
        }

        [Fact]
        public void Popular_sort_orders_by_likes_then_dislikes_then_latest_update()
        {
            var now = DateTimeOffset.UtcNow;
            var ideas = new[]
            {
                new ChallengeIdea { Title = "a", LikesCount = 1, DislikesCount = 5, OriginalUpdatedAt = now },
                new ChallengeIdea { Title = "b", LikesCount = 3, DislikesCount = 0, OriginalUpdatedAt = now },
                new ChallengeIdea { Title = "c", LikesCount = 1, DislikesCount = 5, OriginalUpdatedAt = now.AddDays(1) },
                new ChallengeIdea { Title = "d", LikesCount = 1, DislikesCount = 7, OriginalUpdatedAt = now },
            };
            // b leads with 3 likes; among the three with one like, d with 7 dislikes ranks above
            // those with 5, and c above a for its later OriginalUpdatedAt.
            var sorted = ideas.SortIdeasBy(SortType.Popular).Select(i => i.Title);
            Assert.Equal(new[] { "b", "d", "c", "a" }, sorted);
        }

        [Fact]
        public void Suggestions_keep_their_order_whatever_the_sort()
        {
            var items = new[] { new ChallengeSuggestion { Title = "x" }, new ChallengeSuggestion { Title = "y" } };
            // Popular leaves suggestions in their input order.
            Assert.Equal(new[] { "x", "y" }, items.SortSuggestionsBy(SortType.Popular).Select(i => i.Title));
        }

        /// <summary>
        /// Expected texts: 0 gives "0.0 bytes" with no parentheses; 1048575, one byte under 1024
        /// Kb, reads as "(1.0 Mb)"; a negative size keeps its minus outside the parentheses.
        /// </summary>
        [Theory]
        [InlineData(0, "0.0 bytes")]
        [InlineData(512, "(512 bytes)")]
        [InlineData(1536, "(1.5 Kb)")]
        [InlineData(1048575, "(1.0 Mb)")]
        [InlineData(-2048, "-(2 Kb)")]
        public void Attachment_sizes_read_in_the_largest_unit(int bytes, string text)
        {
            var previous = CultureInfo.CurrentCulture;
            // The invariant culture fixes the decimal separator as a dot; the previous culture is
            // restored in finally.
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            try { Assert.Equal(text, new AtachmentsSizeToStringConverter().SizeSuffix(bytes)); }
            finally { CultureInfo.CurrentCulture = previous; }
        }

        [Theory]
        [InlineData(1, "1 idea")]
        [InlineData(0, "0 ideas")]
        [InlineData(2, "2 ideas")]
        public void Counts_are_pluralised(int count, string text)
        {
            // The parameter is the singular noun: 1 keeps it, 0 and 2 add "s".
            Assert.Equal(text, new PluralizationConverter().Convert(count, typeof(string), "idea", CultureInfo.InvariantCulture));
        }

        [Fact]
        public void Pluralisation_needs_the_object_name()
        {
            // Without the noun Convert throws; any exception type is accepted.
            Assert.ThrowsAny<Exception>(() => new PluralizationConverter().Convert(2, typeof(string), null, CultureInfo.InvariantCulture));
        }

        [Theory]
        [InlineData(999, "999")]
        [InlineData(1000, "999+")]
        public void Large_counts_are_capped(int count, string text)
        {
            // 999 is shown as is, 1000 as "999+".
            Assert.Equal(text, new CountToStringConverter().Convert(count, typeof(string), null, CultureInfo.InvariantCulture));
        }
    }
}
