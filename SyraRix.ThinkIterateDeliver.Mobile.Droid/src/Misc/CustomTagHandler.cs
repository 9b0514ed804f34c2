/*
 * Lets Html.FromHtml turn custom mention and hashTag tags into MentionSpan and HashTagSpan ranges.
 * An opening tag places an empty marker span at the current end of the text. The matching closing
 * tag finds the latest marker with the same ID, and replaces it with a span covering the text in
 * between, named from that text. Start must run before End for each ID.
 */
using Android.Graphics;
using Android.Text;
using Android.Text.Style;
using Java.Lang;
using Org.Xml.Sax;
using System.Linq;
using System.Text.RegularExpressions;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.Misc
{
    public class CustomTagHandler : Java.Lang.Object, Html.ITagHandler
    {
        public void HandleTag(bool opening, string tag, IEditable output, IXMLReader xmlReader)
        {
            // Tags are matched on containing "mention" or "hashTag". Substring(8) drops the seven
            // tag letters and one separator. For example, "mention-42" gives the ID "42".
            if (Regex.IsMatch(tag, "mention[^>]*"))
            {
                if (opening)
                {
                    Start((SpannableStringBuilder)output, tag.Substring(8), CustomTagType.Mention);
                }
                else
                {
                    End((SpannableStringBuilder)output, tag.Substring(8), CustomTagType.Mention);
                }
            }
            // This is not an else branch, so a tag matching both patterns is processed as both
            // kinds.
            if (Regex.IsMatch(tag, "hashTag[^>]*"))
            {
                if (opening)
                {
                    Start((SpannableStringBuilder)output, tag.Substring(8), CustomTagType.HashTag);
                }
                else
                {
                    End((SpannableStringBuilder)output, tag.Substring(8), CustomTagType.HashTag);
                }
            }
        }

        private void Start(SpannableStringBuilder text, string dataId, CustomTagType tagType)
        {
            var len = text.Length();
            ForegroundColorSpan objToSet = null;
            if (tagType == CustomTagType.Mention)
            {
                objToSet = new MentionSpan(Color.Rgb(40, 147, 216), "", dataId);
            }
            else
            {
                objToSet = new HashTagSpan(Color.Rgb(40, 147, 216), "", dataId);
            }
            // A zero-length marker only records where the tag opened. End reads its start back
            // through GetSpanStart.
            text.SetSpan(objToSet, len, len, SpanTypes.InclusiveExclusive);
        }

        private void End(SpannableStringBuilder text, string dataId, CustomTagType tagType)
        {
            var thisLen = text.Length();
            // The last span with the ID is taken, so a repeated ID pairs the closing tag with the
            // most recent opening.
            var obj = tagType == CustomTagType.Mention ? GetLastMentionSpan(text, dataId) : GetLastHashTagSpan(text, dataId);
            var where = text.GetSpanStart(obj);
            ForegroundColorSpan newObjToSet = null;
            if (tagType == CustomTagType.Mention)
            {
                // The name is everything from the marker to the current end, with the "@" removed.
                // For example, text "Hi @Ann" with the marker at 3 gives "Ann".
                newObjToSet = new MentionSpan(Color.Rgb(40, 147, 216), text.ToString().Substring(where).Replace("@", ""), dataId);
            }
            else
            {
                newObjToSet = new HashTagSpan(Color.Rgb(40, 147, 216), text.ToString().Substring(where).Replace("#", ""), dataId);
            }

            text.RemoveSpan(obj);

            // When no text was written between the tags, no span is added, and only the marker is
            // removed.
            if (where != thisLen)
                text.SetSpan(newObjToSet, @where, thisLen, SpanTypes.ExclusiveExclusive);

        }

        private static ForegroundColorSpan GetLastMentionSpan(ISpanned text, string userId)
        {
            // Every MentionSpan in the text is searched, including finished ones, because they
            // share the type with the markers.
            var objs = text.GetSpans(0, text.Length(), Java.Lang.Class.FromType(typeof(MentionSpan))).ToList();
            if (objs.Count == 0)
            {
                return null;
            }
            return objs.Last(x => (x as MentionSpan).UserId == userId) as MentionSpan;
        }

        private static ForegroundColorSpan GetLastHashTagSpan(ISpanned text, string hashTagId)
        {
            var objs = text.GetSpans(0, text.Length(), Java.Lang.Class.FromType(typeof(HashTagSpan))).ToList();
            if (objs.Count == 0)
            {
                return null;
            }
            return objs.Last(x => (x as HashTagSpan).TagId == hashTagId) as HashTagSpan;
        }
    }
}
