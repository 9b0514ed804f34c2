/*
 * A colored span marking a hashtag in rich text. ToString produces the same mention markup as
 * MentionSpan, but with "#" as the denotation character and TagId and TagName as data-id and
 * data-value.
 */
using Android.Graphics;
using Java.Lang;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.Misc
{
    public class HashTagSpan : BaseForegroundColorSpan
    {
        public HashTagSpan(Color color, string tagName, string tagId) : base(color)
        {
            TagName = tagName;
            TagId = tagId;
        }

        public string TagName { get; set; }

        public string TagId { get; set; }

        public override string ToString()
        {
            var encodedName = System.Net.WebUtility.HtmlEncode(TagName);
            return $@"<span class=""mention"" data-id=""{TagId}"" data-value=""{encodedName}"" data-denotation-char=""#""><span contenteditable=""false""><span class=""ql-mention-denotation-char"">#</span>{encodedName}</span></span>";
        }
    }
}
