/*
 * An Android EditText that edits rich text by converting between HTML and Android text spans.
 * SetHTML rewrites the editor-style mention and hashtag markup into custom tags, parses it with
 * Html.FromHtml and a CustomTagHandler, and drops leading and trailing newlines. Typing '@' or '#'
 * at the start of the text or after whitespace records its position and shows MentionsView or
 * HashTagsView; picking an entry replaces that character with a colored span. Style requests add,
 * split or remove bold, italic, underline and link spans over the selection. After edits,
 * SaveChanges and OnTextChanged regenerate HTMLText through SpannedToHtml, which hides mention and
 * hashtag spans behind random tokens while Html.ToHtml runs and swaps them back afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Text.Style;
using Android.Util;
using Android.Views;
using Android.Widget;
using Java.Lang;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Misc;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Mentions;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Helpers;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Misc;
using Math = System.Math;
using Regex = System.Text.RegularExpressions.Regex;
using EOptions = Android.Text.ToHtmlOptions;
using Object = Java.Lang.Object;
using Orientation = Android.Widget.Orientation;
using String = System.String;
using StringBuilder = System.Text.StringBuilder;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.CustomControls
{
    public class RichTextEditor : EditText
    {
        /// <summary>
        /// Index of the '@' that opened the pending mention, set by CheckForMention; AddMention
        /// replaces exactly one character at this index.
        /// </summary>
        private int _startMention;
        /// <summary>
        /// Index of the '#' that opened the pending hashtag, set by CheckForHashTag and consumed by
        /// AddHahsTag in the same way.
        /// </summary>
        private int _startHashTag;

        private MentionsView _mentionsView;
        private HashTagsView _hashTagsView;

        private bool _addingMentions;
        private bool _addingHashTag;
        private bool _formattingChanged;
        /// <summary>
        /// Backing store for HTMLText, written after formatting saves and after every text change.
        /// </summary>
        private string _htmlText;
        
        public event Action HTMLTextPropertyChanged;
        public event Action FormattingChangedPropertyChanged;

        /// <summary>
        /// Assigning a view links it to this editor and sends each chosen profile to AddMention
        /// with its full name and its id formatted with "D".
        /// </summary>
        public MentionsView MentionsView
        {
            get => _mentionsView;
            set
            {
                _mentionsView = value;
                _mentionsView.SetTextView(this);
                _mentionsView.MentionSelected += userProfile =>
                {
                    AddMention(userProfile.FullName, userProfile.UserId.ToString("D"));
                };
            }
        }
        /// <summary>
        /// Same wiring as MentionsView: a chosen hashtag goes to AddHahsTag with its name and id
        /// formatted with "D".
        /// </summary>
        public HashTagsView HashTagsView
        {
            get => _hashTagsView;
            set
            {
                _hashTagsView = value;
                _hashTagsView.SetTextView(this);
                _hashTagsView.HashTagSelected += (hashTag) =>
                {
                    AddHahsTag(hashTag.Name, hashTag.Id.ToString("D"));
                };
            }
        }
        /// <summary>
        /// Setting this shows or hides MentionsView, so MentionsView must be assigned first;
        /// CheckForMention only sets it when the view is non-null.
        /// </summary>
        public bool AddingMention
        {
            get => _addingMentions;
            set
            {
                _addingMentions = value;
                MentionsView.Visibility = value ? ViewStates.Visible : ViewStates.Gone;
            }
        }
        public bool AddingHashTag
        {
            get => _addingHashTag;
            set
            {
                _addingHashTag = value;
                HashTagsView.Visibility = value ? ViewStates.Visible : ViewStates.Gone;
            }
        }
        /// <summary>
        /// Every assignment raises FormattingChangedPropertyChanged, even when the value is
        /// unchanged.
        /// </summary>
        public bool IsFormattingChanged
        {
            get => _formattingChanged;
            set
            {                
                _formattingChanged = value;
                FormattingChangedPropertyChanged?.Invoke();
            }
        }
        public string HTMLAttributedText => HTMLText;
        /// <summary>
        /// Every assignment raises HTMLTextPropertyChanged, and OnTextChanged assigns it on each
        /// text change.
        /// </summary>
        public string HTMLText
        {
            get => _htmlText;
            set
            {
                _htmlText = value;
                HTMLTextPropertyChanged?.Invoke();
            }
        }

        /// <summary>
        /// Matches an opening tag starting with "p" that has at least one more character before
        /// '&gt;', such as an attribute, so CleanHtml can reduce it to a bare "&lt;p&gt;"; a plain
        /// "&lt;p&gt;" does not match and is left as is.
        /// </summary>
        private readonly Regex pRegEx = new Regex("<(p){1}[^<>]{1,}>{1}");
        private readonly Regex ulRegEx = new Regex("<(ul){1}[^<>]{1,}>{1}");
        private readonly Regex liRegEx = new Regex("<(li){1}[^<>]{1,}>{1}");
        /// <summary>
        /// Matches the nested markup of an '@' mention: an outer span with class "mention", an
        /// inner non-editable span, and a denotation span holding '@'. The hashtag pattern below
        /// differs only in using '#'.
        /// </summary>
        private readonly Regex mentionRegEx = new Regex("<span class=\"mention\"[^>]*>[^<>]*<span contenteditable=\"false\">[^<>]*<span class=\"ql-mention-denotation-char\">@</span>[^<>]*</span>[^<>]*</span>");
        private readonly Regex hashTagRegEx = new Regex("<span class=\"mention\"[^>]*>[^<>]*<span contenteditable=\"false\">[^<>]*<span class=\"ql-mention-denotation-char\">#</span>[^<>]*</span>[^<>]*</span>");

        public RichTextEditor(Context context) : base(context)
        {
        }
        public RichTextEditor(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
        public RichTextEditor(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }
        public RichTextEditor(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
        }
        protected RichTextEditor(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
        
        /// <summary>
        /// Null input clears the editor. In both branches IsFormattingChanged is reset last, after
        /// the new text has been assigned.
        /// </summary>
        public void SetHTML(string htmlText)
        {
            if (htmlText == null)
            {
                TextFormatted = new SpannableStringBuilder("");
            }
            else
            {
                // Each mention block becomes a custom tag named after its id, for example
                // data-id="42" and data-value="Ann" become "<mention42>@Ann</mention42>", for
                // CustomTagHandler to pick up while parsing.
                htmlText = mentionRegEx.Replace(htmlText, HandleMentionTagMatchEvaluator);
                htmlText = hashTagRegEx.Replace(htmlText, HandleHashTagMatchEvaluator);
                
                ISpanned spanned;
                // On API 24 (N) and later the overload taking FromHtmlOptions is used in legacy
                // mode; older versions only have the overload without flags.
                if (Build.VERSION.SdkInt >= BuildVersionCodes.N)
                {
                    spanned = Html.FromHtml(htmlText, FromHtmlOptions.ModeLegacy, null, new CustomTagHandler());
                }
                else
                {
                    spanned = Html.FromHtml(htmlText, null, new CustomTagHandler());
                }

                var usernames = spanned.GetSpans(
                    0,
                    spanned.Length(),
                    Class.FromType(typeof(MentionSpan))
                );

                // Html.FromHtml can add block newlines at the ends of the text, so they are
                // removed before display.
                TextFormatted = TrimSpannable(spanned);
            }

            IsFormattingChanged = false;
        }
        /// <summary>
        /// Counts leading and trailing newlines on a plain string copy, then deletes them from a
        /// SpannableStringBuilder so the spans survive. For example, "\n\nHi\n" gives trimStart 2
        /// and trimEnd 1, which leaves "Hi". Text made only of newlines is all counted by the first
        /// loop and ends up empty.
        /// </summary>
        private IEditable TrimSpannable(ISpanned spanned)
        {
            int trimStart = 0;
            int trimEnd = 0;

            var text = new SpannableStringBuilder(spanned);
            var testText = text.ToString();

            while (testText.Length > 0 && testText.StartsWith("\n", StringComparison.Ordinal))
            {
                testText = testText.Substring(1);
                trimStart++;
            }

            while (testText.Length > 0 && testText.EndsWith("\n", StringComparison.Ordinal))
            {
                testText = testText.Substring(0, testText.Length - 1);
                trimEnd++;
            }

            // The second Delete reads text.Length() after the first Delete has run, so the
            // trailing range is measured on the already shortened text.
            return text.Delete(0, trimStart).Delete(text.Length() - trimEnd, text.Length());
        }
        
        /// <summary>
        /// 'data-id="' is 9 characters and 'data-value="' is 12, so the Substring calls keep only
        /// the attribute values. Both attributes must be present; on an empty match Substring
        /// throws.
        /// </summary>
        private string HandleMentionTagMatchEvaluator(Match match)
        {
            string userId = Regex.Match(match.Value, "data-id=\"[^\"]*").Value.Substring(9);
            string userName = Regex.Match(match.Value, "data-value=\"[^\"]*").Value.Substring(12);

            return "<mention" + userId + ">@" + userName + "</mention" + userId + ">";
        }
        /// <summary>
        /// Same extraction as the mention evaluator, producing for example
        /// "&lt;hashTag7&gt;#news&lt;/hashTag7&gt;".
        /// </summary>
        private string HandleHashTagMatchEvaluator(Match match)
        {
            string id = Regex.Match(match.Value, "data-id=\"[^\"]*").Value.Substring(9);
            string name = Regex.Match(match.Value, "data-value=\"[^\"]*").Value.Substring(12);

            return "<hashTag" + id + ">#" + name + "</hashTag" + id + ">";
        }

        /// <summary>
        /// Keeps the caret out of colored spans. A caret inside one jumps to the end of the first
        /// span found. A range selection grows to cover every overlapping span; for example, a span
        /// at 5..10 with selection 7..12 becomes 5..12. The base handler runs only when no such
        /// span is touched.
        /// </summary>
        protected override void OnSelectionChanged(int selStart, int selEnd)
        {
            var spanUnstript = EditableText.GetSpans(
                selStart,
                selEnd,
                Class.FromType(typeof(BaseForegroundColorSpan))
            );
            if (spanUnstript.Length != 0)
            {
                if (selStart == selEnd)
                {
                    var newPosition = EditableText.GetSpanEnd(spanUnstript[0]);
                    SetSelection(newPosition);
                }
                else
                {
                    var objs = spanUnstript.ToList();
                    var spanStart = selStart;
                    var spanEnd = selEnd;
                    foreach (var o in objs)
                    {
                        var start = EditableText.GetSpanStart(o);
                        var end = EditableText.GetSpanEnd(o);
                        spanStart = spanStart > start ? start : spanStart;
                        spanEnd = spanEnd < end ? end : spanEnd;
                    }
                    SetSelection(spanStart, spanEnd);
                }
            }
            else
            {
                base.OnSelectionChanged(selStart, selEnd);
            }
        }

        private void AddMention(string userName, string userId)
        {
            var replace = "@" + userName + " ";
            EditableText.Replace(_startMention, _startMention + 1, replace);

            var span = new MentionSpan(Color.Rgb(40, 147, 216), userName, userId);
            int end = _startMention + replace.Length - 1;
            EditableText.SetSpan(span, _startMention, end, SpanTypes.ExclusiveExclusive);
            SaveChanges(end + 1);
        }
        /// <summary>
        /// Same as AddMention but for '#' and HashTagSpan, using _startHashTag.
        /// </summary>
        private void AddHahsTag(string tag, string id)
        {
            var replace = "#" + tag + " ";
            EditableText.Replace(_startHashTag, _startHashTag + 1, replace);

            var span = new HashTagSpan(Color.Rgb(40, 147, 216), tag, id);
            int end = _startHashTag + replace.Length - 1;
            EditableText.SetSpan(span, _startHashTag, end, SpanTypes.ExclusiveExclusive);
            SaveChanges(end + 1);
        }

        /// <summary>
        /// Dispatches a toolbar style request: Default clears formatting in the selection, Bold and
        /// Italic toggle a StyleSpan, Underline toggles underline, and Link asks for a URL.
        /// </summary>
        public void OnStyleChangeRequested(object sender, HtmlEditorStyleArgs e)
        {
            System.Console.WriteLine("Style Change Requested!");
            if (e.Style == HtmlEditorStyle.Default)
            {
                // formatting has been removed
                RemoveAttributes();
            }
            else if (e.Style == HtmlEditorStyle.Bold)
            {
                var flag = TypefaceStyle.Bold;
                UpdateStyleSpans(flag);
            }
            else if (e.Style == HtmlEditorStyle.Italic)
            {
                var flag = TypefaceStyle.Italic;
                UpdateStyleSpans(flag);
            }
            else if (e.Style == HtmlEditorStyle.Underline)
            {
                UpdateUnderlineSpans();
            }
            else if (e.Style == HtmlEditorStyle.Link)
            {
                OpenEnterUrlDialog();
            }
        }

        /// <summary>
        /// Toggles bold or italic over the selection. For example, with a bold span at 0..20,
        /// selection 5..10 and a Bold request, the span is removed, Normal is set on 5..10, and
        /// bold is put back on 0..5 and 10..20. If no matching or BoldItalic span overlaps, the
        /// requested style is applied to the selection.
        /// </summary>
        private void UpdateStyleSpans(TypefaceStyle flagStyle)
        {
            var spanStyles = EditableText.GetSpans(SelectionStart, SelectionEnd, Class.FromType(typeof(StyleSpan)));

            var removed = false;
            // Inclusive edges let text typed at either end of a styled range take on its style.
            var flags = SpanTypes.InclusiveInclusive;

            foreach (StyleSpan s in spanStyles)
            {

                //get the start and finish of the StyleSpan
                var spanStyleStart = EditableText.GetSpanStart(s);
                var spanStyleEnd = EditableText.GetSpanEnd(s);

                //set booleans for if the spans are outside or inside our indexes
                var outsideOnLeft = false;
                var outsideOnRight = false;

                if (spanStyleStart < SelectionStart)
                    outsideOnLeft = true;

                if (spanStyleEnd > SelectionEnd)
                    outsideOnRight = true;

                //check whether the span is of our type
                if (s.Style == flagStyle)
                {
                    removed = true;

                    //remove the type of StyleSpan span
                    EditableText.RemoveSpan(s);
                    //else if there was a StyleSpan span that fits within our bounds we need to remove it and add a 'none'
                    EditableText.SetSpan(new StyleSpan(TypefaceStyle.Normal), SelectionStart, SelectionEnd,
                        flags); //note this replaced a 'remove'
                }
                //if we have a combination of italic and bold
                else if (s.Style == TypefaceStyle.BoldItalic)
                {
                    // Removing one half of BoldItalic keeps the other half over the selection; a
                    // Bold request leaves Italic and an Italic request leaves Bold.
                    removed = true;
                    //remove the combo type of StyleSpan span
                    EditableText.RemoveSpan(s);
                    //add the span style we didn't want to remove back in
                    var flag = TypefaceStyle.Bold;
                    if (flagStyle == TypefaceStyle.Bold)
                    {
                        flag = TypefaceStyle.Italic;
                    }
                    EditableText.SetSpan(new StyleSpan(flag), SelectionStart, SelectionEnd, flags);
                }
                //if the style span was outside of our bounds (on the left) we want to change it but add an exception
                if (outsideOnLeft)
                {
                    // The parts of the old span outside the selection are recreated with its
                    // original style.
                    EditableText.SetSpan(new StyleSpan(s.Style), spanStyleStart, SelectionStart, flags);
                }
                //if the style span was outside of our bounds (on the right) we want to change it but add an exception
                if (outsideOnRight)
                {
                    EditableText.SetSpan(new StyleSpan(s.Style), SelectionEnd, spanStyleEnd, flags);
                }
            }

            //if we didn't find a style span to remove, just add one
            if (!removed)
            {
                EditableText.SetSpan(new StyleSpan(flagStyle), SelectionStart, SelectionEnd, flags);
            }

            SaveChanges(SelectionStart, SelectionEnd);
        }
        /// <summary>
        /// Any underline overlapping the selection is cut back to the parts outside it, so
        /// underline turns off if any part of the selection is underlined. It is added over the
        /// whole selection only when none overlaps.
        /// </summary>
        private void UpdateUnderlineSpans()
        {
            var spanus = EditableText.GetSpans(SelectionStart, SelectionEnd, Class.FromType(typeof(UnderlineSpan)));

            var removed = false;
            var flags = SpanTypes.InclusiveInclusive;

            foreach (var u in spanus)
            {
                removed = true;

                //get the start and finish of the underline span
                var spanStyleStart = EditableText.GetSpanStart(u);
                var spanStyleEnd = EditableText.GetSpanEnd(u);

                //set booleans for if the spans are outside or inside our indexes
                var outsideOnLeft = false;
                var outsideOnRight = false;

                if (spanStyleStart < SelectionStart)
                    outsideOnLeft = true;

                if (spanStyleEnd > SelectionEnd)
                    outsideOnRight = true;

                EditableText.RemoveSpan(u);
               
                if (outsideOnLeft)
                {
                    EditableText.SetSpan(new UnderlineSpan(), spanStyleStart, SelectionStart, flags);
                }
                if (outsideOnRight)
                {
                    EditableText.SetSpan(new UnderlineSpan(), SelectionEnd, spanStyleEnd, flags);
                }
            }

            //if we didn't find a style span to remove, just add one
            if (!removed)
            {
                EditableText.SetSpan(new UnderlineSpan(), SelectionStart, SelectionEnd, flags);
            }

            SaveChanges(SelectionStart, SelectionEnd);
        }
        /// <summary>
        /// Existing links are cut back to their parts outside the selection, each keeping its own
        /// URL, and the new URL covers the selection. Exclusive edges stop text typed at a link's
        /// ends from joining the link.
        /// </summary>
        private void UpdateLinkSpans(string url)
        {
            var spanLinks = EditableText.GetSpans(SelectionStart, SelectionEnd, Class.FromType(typeof(URLSpan)));

            var flags = SpanTypes.ExclusiveExclusive;

            foreach (URLSpan l in spanLinks)
            {
                //get the start and finish of the link span
                var spanStyleStart = EditableText.GetSpanStart(l);
                var spanStyleEnd = EditableText.GetSpanEnd(l);

                //set booleans for if the spans are outside or inside our indexes
                var outsideOnLeft = false;
                var outsideOnRight = false;

                if (spanStyleStart < SelectionStart)
                    outsideOnLeft = true;

                if (spanStyleEnd > SelectionEnd)
                    outsideOnRight = true;

                EditableText.RemoveSpan(l);
               
                if (outsideOnLeft)
                {
                    EditableText.SetSpan(new URLSpan(l.URL), spanStyleStart, SelectionStart, flags);
                }
                if (outsideOnRight)
                {
                    EditableText.SetSpan(new URLSpan(l.URL), SelectionEnd, spanStyleEnd, flags);
                }
            }

            //add the new link over the selection
            EditableText.SetSpan(new URLSpan(url), SelectionStart, SelectionEnd, flags);
            SaveChanges(SelectionStart, SelectionEnd);
        }

        /// <summary>
        /// Clears style, underline and link spans from the selection only, keeping their parts
        /// outside it; mention and hashtag spans are not touched.
        /// </summary>
        private void RemoveAttributes()
        {
            var spanStyles = EditableText.GetSpans(SelectionStart, SelectionEnd, Class.FromType(typeof(StyleSpan)));
            for (var i = 0; i < spanStyles.Length; ++i)
            {
                RemoveSpan(spanStyles[i]);
            }

            var spanus = EditableText.GetSpans(SelectionStart, SelectionEnd, Class.FromType(typeof(UnderlineSpan)));
            for (var i = 0; i < spanus.Length; ++i)
            {
                RemoveSpan(spanus[i]);
            }

            var spanLinks = EditableText.GetSpans(SelectionStart, SelectionEnd, Class.FromType(typeof(URLSpan)));
            for (var i = 0; i < spanLinks.Length; ++i)
            {
                RemoveSpan(spanLinks[i]);
            }

            SaveChanges(SelectionStart, SelectionEnd);
        }

        /// <summary>
        /// Cuts one span out of the selection. The left remainder reuses the original object, and
        /// the right remainder gets a copy when the left one exists, because setting a span already
        /// attached to the text moves it instead of adding a second one.
        /// </summary>
        private void RemoveSpan(Object span)
        {
            var flags = SpanTypes.InclusiveInclusive;
            var spanStart = EditableText.GetSpanStart(span);
            var spanEnd = EditableText.GetSpanEnd(span);

            bool outsideOnLeft = false, outsideOnRight = false;

            if (spanStart < SelectionStart)
                outsideOnLeft = true;

            if (spanEnd > SelectionEnd)
                outsideOnRight = true;

            EditableText.RemoveSpan(span);

            if (outsideOnLeft)
            {
                EditableText.SetSpan(span, spanStart, SelectionStart, flags);
            }
            if (outsideOnRight)
            {
                EditableText.SetSpan(outsideOnLeft ? CopySpan(span) : span, SelectionEnd, spanEnd, flags);
            }
        }

        /// <summary>
        /// Types not listed are returned as the same object.
        /// </summary>
        private static Object CopySpan(Object span)
        {
            if (span is StyleSpan s)
                return new StyleSpan(s.Style);
            if (span is URLSpan l)
                return new URLSpan(l.URL);
            if (span is UnderlineSpan)
                return new UnderlineSpan();
            return span;
        }

        /// <summary>
        /// Marks formatting as changed and reassigns the text. Reassigning the text can move the
        /// caret, so the selection is restored afterwards, before HTMLText is rebuilt from the
        /// result.
        /// </summary>
        private void SaveChanges(int selectionStart, int selectionEnd)
        {
            IsFormattingChanged = true;
            TextFormatted = EditableText;
            RequestFocus();
            SetSelection(selectionStart, selectionEnd);

            HTMLText = SpannedToHtml(EditableText);
        }
        private void SaveChanges(int selectionStart)
        {
            SaveChanges(selectionStart, selectionStart);
        }

        /// <summary>
        /// Works on a copy so the editor text stays unchanged. Each mention and hashtag span is
        /// replaced by a 32-character hex token from Guid "N", and the token is mapped to the
        /// span's ToString output. Html.ToHtml and the cleanup therefore see plain text, and the
        /// final loop puts the span markup back. Span positions are read again for each span, so
        /// earlier replacements that change the length do not shift later ones.
        /// </summary>
        private string SpannedToHtml(IEditable spanned)
        {
            var spannable = new SpannableStringBuilder(spanned);
            var markup = new List<KeyValuePair<string, string>>();
            var mentionSpans = spannable.GetSpans(
                0,
                spannable.Length(),
                Class.FromType(typeof(MentionSpan))
            );

            for (int i = 0; i < mentionSpans.Length; i++)
            {
                var span = (MentionSpan)mentionSpans[i];
                var start = spannable.GetSpanStart(span);
                var end = spannable.GetSpanEnd(span);

                var token = Guid.NewGuid().ToString("N");
                markup.Add(new KeyValuePair<string, string>(token, span.ToString()));
                spannable.RemoveSpan(span);
                spannable.Replace(start, end, token);
            }

            var hashTags = spannable.GetSpans(
                0,
                spannable.Length(),
                Class.FromType(typeof(HashTagSpan))
            );

            for (int i = 0; i < hashTags.Length; i++)
            {
                var span = (HashTagSpan)hashTags[i];
                var start = spannable.GetSpanStart(span);
                var end = spannable.GetSpanEnd(span);

                var token = Guid.NewGuid().ToString("N");
                markup.Add(new KeyValuePair<string, string>(token, span.ToString()));
                spannable.RemoveSpan(span);
                spannable.Replace(start, end, token);
            }

            string htmlString;
            // From API 24, ParagraphLinesIndividual wraps each line in its own paragraph tag,
            // which usually carries attributes that pRegEx then strips.
            if (Build.VERSION.SdkInt >= BuildVersionCodes.N)
            {
                htmlString = Html.ToHtml(spannable, EOptions.ParagraphLinesIndividual);
            }
            else
            {
                htmlString = Html.ToHtml(spannable);
            }

            string cleanedHtml = CleanHtml(htmlString);
            foreach (var item in markup)
            {
                cleanedHtml = cleanedHtml.Replace(item.Key, item.Value);
            }
            return cleanedHtml;
        }
        /// <summary>
        /// Decodes decimal numeric references and &amp;nbsp; into characters, except when the
        /// result would be markup-significant. For example, "&amp;#233;" becomes "é" while
        /// "&amp;#60;" stays encoded. Hex and other named references are not matched.
        /// </summary>
        private static string DecodeCharacterReferences(string htmlString)
        {
            return Regex.Replace(htmlString, "&#\\d+;|&nbsp;", m =>
            {
                var decoded = WebUtility.HtmlDecode(m.Value);
                return decoded == "<" || decoded == ">" || decoded == "&" || decoded == "\"" || decoded == "'"
                    ? m.Value
                    : decoded;
            });
        }
        /// <summary>
        /// Normalizes the generated HTML in order: paragraph and list tags lose their attributes, i
        /// and b become em and strong, raw newlines are dropped, and each &lt;br&gt; becomes an
        /// empty paragraph. Character references are then decoded and HTMLHelper.AddTargetBlank is
        /// applied last.
        /// </summary>
        private string CleanHtml(string htmlString)
        {
            htmlString = pRegEx.Replace(htmlString, "<p>");
            htmlString = ulRegEx.Replace(htmlString, "<ul>");
            htmlString = liRegEx.Replace(htmlString, "<li>");

            htmlString = htmlString.Replace("<i>", "<em>")
                   .Replace("</i>", "</em>")
                   .Replace("<b>", "<strong>")
                   .Replace("</b>", "</strong>")
                   .Replace("\n", "")
                   .Replace("<br>", "<p></p>");

            htmlString = DecodeCharacterReferences(htmlString);
            htmlString = HTMLHelper.AddTargetBlank(htmlString);

            return htmlString;
        }
        
        protected override void OnTextChanged(ICharSequence text, int start, int lengthBefore, int lengthAfter)
        {
            // Only deletions can leave a mention or hashtag partly erased, so the span check runs
            // only when text got shorter.
            if (lengthBefore > lengthAfter)
            {
                RemoveUncompleteMentions();
                RemoveUncompleteHashTags();
            }

            base.OnTextChanged(text, start, lengthBefore, lengthAfter);

            // Triggers are checked after the base handler so SelectionStart reflects the new text.
            CheckForMention();
            CheckForHashTag();

            HTMLText = SpannedToHtml(EditableText);
        }
        /// <summary>
        /// Opens the mention list when the character before the caret is an '@' at the very start
        /// or after whitespace. For example, "hi @" with the caret at 4 checks " @" and matches,
        /// but "mail@" does not. Nothing happens if MentionsView is null.
        /// </summary>
        private void CheckForMention()
        {
            if (MentionsView != null && SelectionStart != 0)
            {
                if ((SelectionStart == 1 && EditableText.CharAt(SelectionStart - 1) == '@')
                    || (SelectionStart > 1 && Regex.IsMatch(EditableText.SubSequence(SelectionStart - 2, SelectionStart).ToString(), @"\s@")))
                {
                    _startMention = SelectionStart - 1;
                    AddingMention = true;
                }
            }
        }
        /// <summary>
        /// Same trigger rule as CheckForMention, using '#' and HashTagsView.
        /// </summary>
        private void CheckForHashTag()
        {
            if (HashTagsView != null && SelectionStart != 0)
            {
                if ((SelectionStart == 1 && EditableText.CharAt(SelectionStart - 1) == '#')
                    || (SelectionStart > 1 && Regex.IsMatch(EditableText.SubSequence(SelectionStart - 2, SelectionStart).ToString(), @"\s#")))
                {
                    _startHashTag = SelectionStart - 1;
                    AddingHashTag = true;
                }
            }
        }

        private void RemoveUncompleteMentions()
        {
            var spans = EditableText.GetSpans(
                SelectionStart,
                SelectionEnd,
                Class.FromType(typeof(MentionSpan))
            ).ToList();

            bool isSaveNeeded = false;
            int spansStart = SelectionStart;

            foreach (MentionSpan span in spans)
            {
                var start = EditableText.GetSpanStart(span);
                var end = EditableText.GetSpanEnd(span);
                var str = EditableText.SubSequence(start, end).ToString().Trim().TrimStart('@');

                if (!str.Equals(span.UserName, StringComparison.InvariantCulture))
                {
                    EditableText.RemoveSpan(span);
                    EditableText.Replace(start, end, "");
                    isSaveNeeded = true;
                    spansStart = start < spansStart ? start : spansStart;
                }
            }

            if (isSaveNeeded)
                SaveChanges(spansStart);
        }
        /// <summary>
        /// Same check as RemoveUncompleteMentions, comparing the text after '#' with the span's
        /// TagName.
        /// </summary>
        private void RemoveUncompleteHashTags()
        {
            var spans = EditableText.GetSpans(
                SelectionStart,
                SelectionEnd,
                Class.FromType(typeof(HashTagSpan))
            ).ToList();

            bool isSaveNeeded = false;
            int spansStart = SelectionStart;

            foreach (HashTagSpan span in spans)
            {
                var start = EditableText.GetSpanStart(span);
                var end = EditableText.GetSpanEnd(span);
                var str = EditableText.SubSequence(start, end).ToString().Trim().TrimStart('#');

                if (!str.Equals(span.TagName, StringComparison.InvariantCulture))
                {
                    EditableText.RemoveSpan(span);
                    EditableText.Replace(start, end, "");
                    isSaveNeeded = true;
                    spansStart = start < spansStart ? start : spansStart;
                }
            }

            if (isSaveNeeded)
                SaveChanges(spansStart);
        }

        /// <summary>
        /// Requires a non-empty selection. The dialog cannot be cancelled by tapping outside, so it
        /// closes only through its buttons. SAVE sends the typed text to UpdateLinkSpans, which
        /// reads the selection at the moment SAVE is pressed.
        /// </summary>
        private void OpenEnterUrlDialog()
        {
            if (SelectionStart == SelectionEnd)
                return;

            var inflater = LayoutInflater.From(Context);
            var view = inflater.Inflate(Resource.Layout.entertext, null);

            var alertDialog = new AndroidX.AppCompat.App.AlertDialog.Builder(Context);
            alertDialog.SetView(view);

            var editText = view.FindViewById<EditText>(Resource.Id.editTextInput);

            alertDialog.SetCancelable(false)
                .SetPositiveButton("SAVE", (sender, e) => UpdateLinkSpans(editText.Text))
                .SetNegativeButton("CANCEL", (sender, e) =>
                {
                    alertDialog.Dispose();
                    return;
                });

            var dialog = alertDialog.Create();
            dialog.Show();

            // Puts the input caret after any text already in the field.
            editText.SetSelection(editText.Text.Length);
        }
    }
}
