/*
 * Shows a source string in an Android TextView, with data flowing only from the source into the
 * view. Strings without tags are shown as plain text. Strings with tags have their mention and
 * hashtag spans turned into custom tags and their break and paragraph markup trimmed and
 * collapsed. They are then parsed with Html.FromHtml and a CustomTagHandler, each URLSpan is
 * swapped for a ValidatableURLSpan, and trailing newlines are removed.
 */
using System.Text.RegularExpressions;
using Android.Content;
using Android.OS;
using Android.Text;
using Android.Text.Method;
using Android.Text.Style;
using Android.Widget;
using MvvmCross;
using MvvmCross.Binding;
using MvvmCross.Binding.Bindings.Target;
using Java.Lang;
using SyraRix.ThinkIterateDeliver.Mobile.Core;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Misc;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Misc;
using Exception = System.Exception;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.TargetBindings
{
    public class TextViewFormattedTextTargetBinding : MvxTargetBinding
    {
        /// <summary>
        /// Resolved once in the constructor and handed to every ValidatableURLSpan that
        /// ReplaceUrlSpans creates.
        /// </summary>
        private readonly IDialogService _dialogService;

        public override MvxBindingMode DefaultMode => MvxBindingMode.OneWay;

        protected TextView TextView => Target as TextView;

        public override System.Type TargetType => typeof(string);

        public static string PropertyName = "TextOrTextFormatted";

        /// <summary>
        /// Matches any "&lt;...&gt;" sequence. A single match is enough to send the text down the
        /// HTML path.
        /// </summary>
        private readonly Regex tagRegex = new Regex(@"<[^>]+>");
        /// <summary>
        /// Removes runs of "&lt;br&gt;" or spaces at the very start and the very end of the string.
        /// </summary>
        private readonly Regex trimRegex = new Regex(@"(^(<br>| ){0,})|((<br>| ){0,}$)");
        private readonly Regex trimPRegex = new Regex(@"(^(<p>| ){0,})|((</p>| ){0,}$)");
        /// <summary>
        /// Joins neighbouring paragraphs with one line break, so
        /// "&lt;p&gt;a&lt;/p&gt;&lt;p&gt;b&lt;/p&gt;" becomes "&lt;p&gt;a&lt;br&gt;b&lt;/p&gt;".
        /// </summary>
        private readonly Regex pRegex = new Regex(@"</p>[\s]*<p>");
        private readonly Regex pBrRegex = new Regex(@"<p>[\s]*<br>[\s]*</p>");
        /// <summary>
        /// Matches a whole mention span whose marker character is "@". The next regex matches the
        /// same shape with "#".
        /// </summary>
        private readonly Regex mentionRegex = new Regex("<span class=\"mention\"[^>]*>[^<>]*<span contenteditable=\"false\">[^<>]*<span class=\"ql-mention-denotation-char\">@</span>[^<>]*</span>[^<>]*</span>");
        private readonly Regex  hasgTagRegex = new Regex("<span class=\"mention\"[^>]*>[^<>]*<span contenteditable=\"false\">[^<>]*<span class=\"ql-mention-denotation-char\">#</span>[^<>]*</span>[^<>]*</span>");

        public TextViewFormattedTextTargetBinding(TextView textView) : base(textView)
        {
            _dialogService = Mvx.IoCProvider.Resolve<IDialogService>();
            
            if (textView == null)
            {
                Logger.LogError($"Error - TextView is null in MvxUIButtonColorTargetBinding");
                return;
            }
        }

        /// <summary>
        /// A null value clears the text, and a value that is not a string throws on the cast. The
        /// steps run in a fixed order. pBrRegex runs before pRegex, so
        /// "&lt;p&gt;a&lt;/p&gt;&lt;p&gt;&lt;br&gt;&lt;/p&gt;&lt;p&gt;b&lt;/p&gt;" first becomes
        /// "&lt;p&gt;a&lt;/p&gt;&lt;p&gt;&lt;/p&gt;&lt;p&gt;b&lt;/p&gt;" and then
        /// "&lt;p&gt;a&lt;br&gt;&lt;br&gt;b&lt;/p&gt;", which keeps the blank line.
        /// </summary>
        public override void SetValue(object value)
        {
            if (value == null)
            {
                TextView.SetText((string) null, TextView.BufferType.Normal);
                return;
            }

            var text = (string) value;

            if (tagRegex.IsMatch(text))
            {
                text = mentionRegex.Replace(text, HandleMentionTagMatchEvaluator);
                text = hasgTagRegex.Replace(text, HandleHashTagMatchEvaluator);

                text = trimRegex.Replace(text, "");
                text = pBrRegex.Replace(text, "<p></p>");
                text = pRegex.Replace(text, "<br>");

                ISpanned textFormatted = null;

                // API level 24 added the FromHtmlOptions overload, and ModeLegacy separates blocks
                // the same way as the older overload used below it.
                if ((int) Build.VERSION.SdkInt >= 24)
                {
                    textFormatted = Html.FromHtml(text, FromHtmlOptions.ModeLegacy, null, new CustomTagHandler());
                }
                else
                {
                    textFormatted = Html.FromHtml(text, null, new CustomTagHandler());
                }

                ReplaceUrlSpans(textFormatted);
                var trimmedTextFormatted = TrimSpannedText(textFormatted);
                TextView.SetText(trimmedTextFormatted, TextView.BufferType.Spannable);
            }
            else
            {
                TextView.SetText(text, TextView.BufferType.Normal);
            }

        }

        private string HandleMentionTagMatchEvaluator(Match match)
        { 
            var memberId = Regex.Match(match.Value, "data-id=\"[^\"]*").Value.Substring(9);
            var nickname = Regex.Match(match.Value, "data-value=\"[^\"]*").Value.Substring(12);
            return $"<mention{memberId}>@{nickname}</mention{memberId}>";
        }

        /// <summary>
        /// Uses the same extraction as for mentions but writes a hashTag tag with a "#" prefix, for
        /// example "&lt;hashTag7&gt;#topic&lt;/hashTag7&gt;".
        /// </summary>
        private string HandleHashTagMatchEvaluator(Match match)
        {
            var memberId = Regex.Match(match.Value, "data-id=\"[^\"]*").Value.Substring(9);
            var nickname = Regex.Match(match.Value, "data-value=\"[^\"]*").Value.Substring(12);
            return $"<hashTag{memberId}>#{nickname}</hashTag{memberId}>";
        }

        /// <summary>
        /// Needs the parsed text to also be an ISpannable. Each URLSpan is removed, and a
        /// ValidatableURLSpan with the same URL is set over the same start, end and flags.
        /// </summary>
        private void ReplaceUrlSpans(ISpanned textFormatted)
        {
            var spans = textFormatted.GetSpans(0, textFormatted.Length(), Class.FromType(typeof(URLSpan)));
            var spannable = textFormatted as ISpannable;

            foreach (URLSpan span in spans)
            {
                var start = spannable.GetSpanStart(span);
                var end = spannable.GetSpanEnd(span);
                var flags = spannable.GetSpanFlags(span);
                var validatableSpan = new ValidatableURLSpan(span.URL, _dialogService);

                spannable.RemoveSpan(span);
                spannable.SetSpan(validatableSpan, start, end, flags);
            }
        }

        /// <summary>
        /// Scans backwards and stops at the first character that is not '\n'. For "ab\n\n",
        /// trimmedLength ends at 2, and the builder copies "ab" with the spans in that range. Empty
        /// or all-newline text gives an empty builder.
        /// </summary>
        private ISpanned TrimSpannedText(ISpanned spannedText)
        {
            int trimmedLength = spannedText.Length();
            for (int i = spannedText.Length() - 1; i >= 0; i--)
            {
                if (spannedText.CharAt(i) != '\n')
                {
                    break;
                }
                trimmedLength = i;
            }

            return new SpannableStringBuilder(spannedText, 0, trimmedLength);
        }
    }
}
