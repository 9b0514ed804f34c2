/*
 * A colored span marking an @-mention in rich text. ToString turns it into the HTML mention markup
 * with data-id, data-value and the "@" denotation character. For example, UserId "7" and UserName
 * "Ann" give a span with data-id="7", data-value="Ann" and visible text "@Ann".
 */
using Android.Graphics;
using Java.Lang;
using System.Net;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.Misc
{
    public class MentionSpan : BaseForegroundColorSpan
    {
        public MentionSpan(Color color, string userName, string userId) : base(color)
        {
            UserName = userName;
            UserId = userId;
        }

        /// <summary>
        /// Settable because the tag handler first creates the span with an empty name, and fills in
        /// the real name once the closing tag is reached.
        /// </summary>
        public string UserName { get; set; }

        public string UserId { get; set; }

        public override string ToString()
        {
            var encodedName = WebUtility.HtmlEncode(UserName);
            return $@"<span class=""mention"" data-id=""{UserId}"" data-value=""{encodedName}"" data-denotation-char=""@""><span contenteditable=""false""><span class=""ql-mention-denotation-char"">@</span>{encodedName}</span></span>";
        }
    }
}
