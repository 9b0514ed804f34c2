// Stand-in for the Android host's text layer (Android.Text, .Style, .Method): spanned text that keeps its spans, and a small HTML reader/writer.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using Android.Graphics;
using Android.Runtime;
using Android.Text.Style;
using Android.Views;
using Java.Lang;

namespace Android.Text
{
    [Flags]
    public enum SpanTypes
    {
        InclusiveExclusive = 17, InclusiveInclusive = 18, ExclusiveExclusive = 33, ExclusiveInclusive = 34,
        MarkMark = 17, MarkPoint = 18, PointMark = 33, PointPoint = 34, Paragraph = 51, Composing = 256, Intermediate = 512,
    }

    [Flags]
    public enum InputTypes
    {
        Null = 0, ClassText = 1, ClassNumber = 2, ClassPhone = 3, ClassDatetime = 4,
        TextFlagCapCharacters = 4096, TextFlagCapWords = 8192, TextFlagCapSentences = 16384, TextFlagAutoCorrect = 32768,
        TextFlagMultiLine = 131072, TextFlagNoSuggestions = 524288,
        TextVariationEmailAddress = 32, TextVariationPassword = 128, TextVariationVisiblePassword = 144, TextVariationWebPassword = 224,
        NumberFlagSigned = 4096, NumberFlagDecimal = 8192, NumberVariationPassword = 16,
    }

    public enum FromHtmlOptions { ModeLegacy = 0, ModeCompact = 63, SeparatorLineBreakParagraph = 1 }
    public enum ToHtmlOptions { ParagraphLinesConsecutive = 0, ParagraphLinesIndividual = 1 }

    public interface ISpanned : ICharSequence
    {
        Java.Lang.Object[] GetSpans(int start, int end, Class type);
        int GetSpanStart(Java.Lang.Object tag);
        int GetSpanEnd(Java.Lang.Object tag);
        SpanTypes GetSpanFlags(Java.Lang.Object tag);
        int NextSpanTransition(int start, int limit, Class type);
    }

    public interface ISpannable : ISpanned
    {
        void SetSpan(Java.Lang.Object what, int start, int end, SpanTypes flags);
        void RemoveSpan(Java.Lang.Object what);
    }

    public interface IEditable : ISpannable
    {
        IEditable Replace(int st, int en, ICharSequence source, int start, int end);
        IEditable Replace(int st, int en, ICharSequence text);
        IEditable Insert(int where, ICharSequence text);
        IEditable Delete(int st, int en);
        IEditable Append(ICharSequence text);
        IEditable Append(char text);
        void Clear();
        void ClearSpans();
        IInputFilter[] GetFilters();
        void SetFilters(IInputFilter[] filters);
    }

    public static class IEditableExtensions
    {
        public static IEditable Replace(this IEditable self, int st, int en, string text) => self.Replace(st, en, new Java.Lang.String(text ?? ""));
        public static IEditable Insert(this IEditable self, int where, string text) => self.Insert(where, new Java.Lang.String(text ?? ""));
        public static IEditable Append(this IEditable self, string text) => self.Append(new Java.Lang.String(text ?? ""));
    }

    public interface IInputFilter : IJavaObject
    {
        ICharSequence FilterFormatted(ICharSequence source, int start, int end, ISpanned dest, int dstart, int dend);
    }

    public class InputFilterLengthFilter : Java.Lang.Object, IInputFilter
    {
        public InputFilterLengthFilter(int max) { Max = max; }
        public int Max { get; }
        public ICharSequence FilterFormatted(ICharSequence source, int start, int end, ISpanned dest, int dstart, int dend)
        {
            int keep = Max - (dest.Length() - (dend - dstart));
            if (keep <= 0) return new Java.Lang.String("");
            if (keep >= end - start) return null;
            // Unlike Android's LengthFilter, which steps the cut back by one char when it would
            // split a surrogate pair, this cut can end between the two halves of a pair.
            return source.SubSequenceFormatted(start, start + keep);
        }
    }

    public interface ITextWatcher : IJavaObject
    {
        void AfterTextChanged(IEditable s);
        void BeforeTextChanged(ICharSequence s, int start, int count, int after);
        void OnTextChanged(ICharSequence s, int start, int before, int count);
    }

    public class TextChangedEventArgs : EventArgs
    {
        public TextChangedEventArgs(IEnumerable<char> text, int start, int before, int after) { Text = text; Start = start; BeforeCount = before; AfterCount = after; }
        public IEnumerable<char> Text { get; }
        public int Start { get; }
        public int BeforeCount { get; }
        public int AfterCount { get; }
    }

    public class AfterTextChangedEventArgs : EventArgs
    {
        public AfterTextChangedEventArgs(IEditable editable) { Editable = editable; }
        public IEditable Editable { get; }
    }

    public class TextPaint : Paint
    {
        public bool UnderlineText { get; set; }
        public int LinkColor { get; set; }
        public int BgColor { get; set; }
    }

    public static class TextUtils
    {
        public sealed class TruncateAt : Java.Lang.Object
        {
            TruncateAt(string name) { Name = name; }
            public string Name { get; }
            public static TruncateAt Start { get; } = new TruncateAt("START");
            public static TruncateAt Middle { get; } = new TruncateAt("MIDDLE");
            public static TruncateAt End { get; } = new TruncateAt("END");
            public static TruncateAt Marquee { get; } = new TruncateAt("MARQUEE");
        }
        public static bool IsEmpty(string str) => string.IsNullOrEmpty(str);
        public static bool IsEmpty(ICharSequence str) => str == null || str.Length() == 0;
    }

    // Text with spans. Spans move with edits as Android's do: a span's flags say whether text inserted at its edges joins it.
    public abstract class SpannedText : Java.Lang.Object, ISpannable
    {
        protected sealed class Span { public Java.Lang.Object What; public int Start, End; public SpanTypes Flags; }
        protected readonly StringBuilder text = new StringBuilder();
        protected readonly List<Span> spans = new List<Span>();

        protected SpannedText(ICharSequence source, int start, int end)
        {
            var s = source?.ToString() ?? "";
            text.Append(s, start, end - start);
            if (source is SpannedText st)
                foreach (var sp in st.spans)
                {
                    int a = Math.Max(sp.Start, start), b = Math.Min(sp.End, end);
                    if (a <= b && !(a == b && sp.Start != sp.End)) spans.Add(new Span { What = sp.What, Start = a - start, End = b - start, Flags = sp.Flags });
                }
        }

        public char CharAt(int index) => text[index];
        public int Length() => text.Length;
        public ICharSequence SubSequenceFormatted(int start, int end) => new SpannableString(this, start, end);
        public override string ToString() => text.ToString();
        public IEnumerator<char> GetEnumerator() { for (int i = 0; i < text.Length; i++) yield return text[i]; }
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        public Java.Lang.Object[] GetSpans(int start, int end, Class type) =>
            spans.Where(s => (type == null || type.IsInstance(s.What)) && s.Start <= end && s.End >= start && !(s.End == start && s.Start < s.End && start < end) && !(s.Start == end && s.Start < s.End && start < end))
                 .Select(s => s.What).ToArray();
        public int GetSpanStart(Java.Lang.Object tag) => spans.FirstOrDefault(s => s.What == tag)?.Start ?? -1;
        public int GetSpanEnd(Java.Lang.Object tag) => spans.FirstOrDefault(s => s.What == tag)?.End ?? -1;
        public SpanTypes GetSpanFlags(Java.Lang.Object tag) => spans.FirstOrDefault(s => s.What == tag)?.Flags ?? 0;
        public int NextSpanTransition(int start, int limit, Class type)
        {
            foreach (var s in spans.Where(s => type == null || type.IsInstance(s.What)))
            {
                if (s.Start > start && s.Start < limit) limit = s.Start;
                if (s.End > start && s.End < limit) limit = s.End;
            }
            return limit;
        }

        public virtual void SetSpan(Java.Lang.Object what, int start, int end, SpanTypes flags)
        {
            // Android's SpannableStringBuilder also throws when a Paragraph span does not start
            // and end on paragraph boundaries; this check only tests the range.
            if (start < 0 || end > text.Length || start > end) throw new Java.Lang.IndexOutOfBoundsException("setSpan (" + start + " ... " + end + ") ends beyond length " + text.Length);
            var existing = spans.FirstOrDefault(s => s.What == what);
            if (existing == null) spans.Add(new Span { What = what, Start = start, End = end, Flags = flags });
            else { existing.Start = start; existing.End = end; existing.Flags = flags; }
        }
        public virtual void RemoveSpan(Java.Lang.Object what) => spans.RemoveAll(s => s.What == what);

        // Replaces text[st, en) with the source and moves the spans.
        protected void ReplaceText(int st, int en, ICharSequence source)
        {
            var insert = source?.ToString() ?? "";
            int n = insert.Length, delta = n - (en - st);
            text.Remove(st, en - st).Insert(st, insert);
            foreach (var s in spans.ToList())
            {
                // Flags are matched whole here, so a span whose flags carry Composing,
                // Intermediate or Paragraph bits is treated as exclusive at both edges, whereas
                // Android reads only the point and mark bits.
                bool startInclusive = s.Flags == SpanTypes.InclusiveExclusive || s.Flags == SpanTypes.InclusiveInclusive;
                bool endInclusive = s.Flags == SpanTypes.InclusiveInclusive || s.Flags == SpanTypes.ExclusiveInclusive;
                s.Start = Move(s.Start, st, en, n, delta, startInclusive, true);
                s.End = Move(s.End, st, en, n, delta, endInclusive, false);
                if (s.End < s.Start) s.End = s.Start;
                if (s.Start == s.End && s.Flags == SpanTypes.ExclusiveExclusive && en > st) spans.Remove(s);
            }
            if (source is SpannedText other)
                foreach (var sp in other.spans) spans.Add(new Span { What = sp.What, Start = sp.Start + st, End = sp.End + st, Flags = sp.Flags });
        }

        static int Move(int p, int st, int en, int n, int delta, bool inclusive, bool isStart)
        {
            if (p < st) return p;
            if (p > en) return p + delta;
            if (st == en) return isStart ? (inclusive ? p : p + n) : (inclusive ? p + n : p);
            if (p == st) return isStart ? (inclusive ? st : st + n) : st;
            return st + n;
        }
    }

    public class SpannableString : SpannedText
    {
        public SpannableString(string source) : base(new Java.Lang.String(source ?? ""), 0, (source ?? "").Length) { }
        public SpannableString(ICharSequence source) : base(source, 0, source?.Length() ?? 0) { }
        internal SpannableString(ICharSequence source, int start, int end) : base(source, start, end) { }
        public static SpannableString ValueOf(ICharSequence source) => source as SpannableString ?? new SpannableString(source);
    }

    public class SpannedString : SpannableString
    {
        public SpannedString(ICharSequence source) : base(source) { }
    }

    public class SpannableStringBuilder : SpannedText, IEditable
    {
        IInputFilter[] filters = new IInputFilter[0];

        public SpannableStringBuilder() : base(null, 0, 0) { }
        public SpannableStringBuilder(string text) : base(new Java.Lang.String(text ?? ""), 0, (text ?? "").Length) { }
        public SpannableStringBuilder(ICharSequence text) : base(text, 0, text?.Length() ?? 0) { }
        public SpannableStringBuilder(ICharSequence text, int start, int end) : base(text, start, end) { }

        // Told after every edit, with (start, removed length, inserted length); a text field listens here.
        internal Action<int, int, int> Changed;
        internal Action<int, int, int> Changing;

        public IEditable Replace(int st, int en, ICharSequence source, int start, int end) => Replace(st, en, source?.SubSequenceFormatted(start, end));
        public IEditable Replace(int st, int en, ICharSequence text)
        {
            if (st < 0 || en > Length() || st > en) throw new Java.Lang.IndexOutOfBoundsException("replace (" + st + " ... " + en + ") ends beyond length " + Length());
            foreach (var f in filters)
            {
                var o = f.FilterFormatted(text ?? new Java.Lang.String(""), 0, text?.Length() ?? 0, this, st, en);
                if (o != null) text = o;
            }
            int after = text?.Length() ?? 0;
            // Android calls the TextWatcher and SpanWatcher spans attached to the text around an
            // edit; this stub only calls the Changing and Changed delegates, so watcher spans set
            // on it are never called.
            Changing?.Invoke(st, en - st, after);
            ReplaceText(st, en, text);
            Changed?.Invoke(st, en - st, after);
            return this;
        }
        public IEditable Insert(int where, ICharSequence text) => Replace(where, where, text);
        public IEditable Delete(int st, int en) => Replace(st, en, new Java.Lang.String(""));
        public IEditable Append(ICharSequence text) => Replace(Length(), Length(), text);
        public IEditable Append(char c) => Append(new Java.Lang.String(c.ToString()));
        public SpannableStringBuilder Append(string text) { Append(new Java.Lang.String(text ?? "")); return this; }
        public void Clear() => Replace(0, Length(), new Java.Lang.String(""));
        public void ClearSpans() => spans.Clear();
        public IInputFilter[] GetFilters() => filters;
        public void SetFilters(IInputFilter[] filters) => this.filters = filters ?? new IInputFilter[0];
        public SpannableStringBuilder Replace(int st, int en, string text) { Replace(st, en, new Java.Lang.String(text ?? "")); return this; }
    }

    public static class Selection
    {
        /// <summary>
        /// Both overloads do nothing here; Android stores the selection as selection start and end
        /// spans on the text.
        /// </summary>
        public static void SetSelection(ISpannable text, int index) { }
        public static void SetSelection(ISpannable text, int start, int stop) { }
    }

    // Reads the HTML subset Android's Html knows (b, strong, i, em, u, a, br, p, div, font color, span) into spans; other tags go to the tag handler.
    public static class Html
    {
        public interface IImageGetter : IJavaObject { Android.Graphics.Drawables.Drawable GetDrawable(string source); }
        public interface ITagHandler : IJavaObject { void HandleTag(bool opening, string tag, IEditable output, Org.Xml.Sax.IXMLReader xmlReader); }

        public static ISpanned FromHtml(string source) => FromHtml(source, FromHtmlOptions.ModeLegacy, null, null);
        public static ISpanned FromHtml(string source, FromHtmlOptions flags) => FromHtml(source, flags, null, null);
        public static ISpanned FromHtml(string source, IImageGetter imageGetter, ITagHandler tagHandler) => FromHtml(source, FromHtmlOptions.ModeLegacy, imageGetter, tagHandler);

        public static ISpanned FromHtml(string source, FromHtmlOptions flags, IImageGetter imageGetter, ITagHandler tagHandler)
        {
            var output = new SpannableStringBuilder();
            var open = new Stack<(string Tag, int Start, string Attr)>();
            bool compact = flags != FromHtmlOptions.ModeLegacy;
            foreach (Match m in Regex.Matches(source ?? "", @"<(/?)([a-zA-Z][a-zA-Z0-9]*)([^>]*?)(/?)>|[^<]+|<"))
            {
                if (!m.Groups[2].Success)
                {
                    var t = WebUtility.HtmlDecode(Regex.Replace(m.Value, @"\s+", " "));
                    if (t.StartsWith(" ") && (output.Length() == 0 || output.CharAt(output.Length() - 1) == ' ' || output.CharAt(output.Length() - 1) == '\n')) t = t.TrimStart(' ');
                    output.Append(t);
                    continue;
                }
                var tag = m.Groups[2].Value.ToLowerInvariant();
                bool closing = m.Groups[1].Value == "/", selfClosing = m.Groups[4].Value == "/";
                switch (tag)
                {
                    case "br": output.Append('\n'); continue;
                    case "p": case "div": case "li": case "h1": case "h2": case "h3": case "h4": case "h5": case "h6": case "ul": case "ol":
                        Paragraph(output, closing ? (compact ? 1 : 2) : (compact ? 1 : 2));
                        // Android gives headings a RelativeSizeSpan as well as bold; here a
                        // heading only gets the bold span from Mark.
                        if (tag[0] == 'h' && tag.Length == 2) Mark(output, open, tag, closing, "");
                        continue;
                    case "b": case "strong": case "i": case "em": case "cite": case "dfn": case "u": case "ins": case "a": case "font": case "span": case "strike": case "s": case "del":
                        if (!selfClosing) Mark(output, open, tag, closing, m.Groups[3].Value);
                        continue;
                    case "html": case "body": case "head": continue;
                    // Tags Android reads itself, such as img, blockquote, big, small, sub, sup and
                    // tt, reach the tag handler here; the image getter is never called, so no
                    // image spans are made.
                    default:
                        // The handler always gets a null XML reader here, while Android passes its
                        // parser's reader.
                        tagHandler?.HandleTag(!closing, tag, output, null);
                        if (selfClosing && !closing) tagHandler?.HandleTag(false, tag, output, null);
                        continue;
                }
            }
            int len = output.Length();
            while (len > 0 && output.CharAt(len - 1) == '\n') len--;
            if (len < output.Length()) output.Delete(len, output.Length());
            return output;
        }

        static void Paragraph(SpannableStringBuilder output, int lines)
        {
            int len = output.Length();
            if (len == 0) return;
            int have = 0;
            while (have < len && output.CharAt(len - 1 - have) == '\n') have++;
            for (; have < lines; have++) output.Append('\n');
        }

        static void Mark(SpannableStringBuilder output, Stack<(string Tag, int Start, string Attr)> open, string tag, bool closing, string attr)
        {
            if (!closing) { open.Push((tag, output.Length(), attr)); return; }
            var skipped = new Stack<(string, int, string)>();
            while (open.Count > 0 && open.Peek().Tag != tag) skipped.Push(open.Pop());
            if (open.Count == 0) { while (skipped.Count > 0) open.Push(skipped.Pop()); return; }
            var (_, start, a) = open.Pop();
            while (skipped.Count > 0) open.Push(skipped.Pop());
            int end = output.Length();
            if (start == end) return;
            Java.Lang.Object span = tag switch
            {
                "b" or "strong" or "h1" or "h2" or "h3" or "h4" or "h5" or "h6" => new StyleSpan(TypefaceStyle.Bold),
                "i" or "em" or "cite" or "dfn" => new StyleSpan(TypefaceStyle.Italic),
                "u" or "ins" => new UnderlineSpan(),
                "strike" or "s" or "del" => new StrikethroughSpan(),
                "a" => Attr(a, "href") is string href ? new URLSpan(href) : null,
                "font" => Attr(a, "color") is string c && TryColor(c, out var col) ? new ForegroundColorSpan(col) : null,
                "span" => Regex.Match(a, @"color\s*:\s*(#[0-9a-fA-F]{3,8})") is { Success: true } cm && TryColor(cm.Groups[1].Value, out var sc) ? new ForegroundColorSpan(sc) : null,
                _ => null,
            };
            if (span != null) output.SetSpan(span, start, end, SpanTypes.ExclusiveExclusive);
        }

        static string Attr(string attrs, string name)
        {
            var m = Regex.Match(attrs ?? "", name + @"\s*=\s*(?:""([^""]*)""|'([^']*)'|([^\s>]+))", RegexOptions.IgnoreCase);
            return m.Success ? WebUtility.HtmlDecode(m.Groups[1].Success ? m.Groups[1].Value : m.Groups[2].Success ? m.Groups[2].Value : m.Groups[3].Value) : null;
        }

        static bool TryColor(string s, out Color c)
        {
            try { c = Color.ParseColor(s); return true; } catch (Java.Lang.IllegalArgumentException) { c = default; return false; } catch (FormatException) { c = default; return false; }
        }

        public static string ToHtml(ISpanned text) => ToHtml(text, ToHtmlOptions.ParagraphLinesConsecutive);

        // Writes each paragraph as <p dir="ltr">, with b, i, u, a and font color tags around the spanned runs.
        public static string ToHtml(ISpanned text, ToHtmlOptions option)
        {
            var sb = new StringBuilder();
            var s = text.ToString();
            if (s.Length == 0) return string.Empty; // no paragraph in an empty text
            int start = 0;
            var paragraphs = option == ToHtmlOptions.ParagraphLinesIndividual ? s.Split('\n') : Regex.Split(s, "\n\n+");
            foreach (var para in paragraphs)
            {
                int pStart = s.IndexOf(para, start, StringComparison.Ordinal);
                if (pStart < 0) pStart = start;
                int pEnd = pStart + para.Length;
                sb.Append("<p dir=\"ltr\">");
                int i = pStart;
                while (i < pEnd)
                {
                    int next = text.NextSpanTransition(i, pEnd, null);
                    var spans = text.GetSpans(i, next, null).Where(o => text.GetSpanStart(o) <= i && text.GetSpanEnd(o) >= next).ToList();
                    var close = new Stack<string>();
                    foreach (var o in spans)
                    {
                        switch (o)
                        {
                            case StyleSpan st when (st.Style & TypefaceStyle.Bold) != 0: sb.Append("<b>"); close.Push("</b>"); if ((st.Style & TypefaceStyle.Italic) != 0) { sb.Append("<i>"); close.Push("</i>"); } break;
                            case StyleSpan st when (st.Style & TypefaceStyle.Italic) != 0: sb.Append("<i>"); close.Push("</i>"); break;
                            case UnderlineSpan: sb.Append("<u>"); close.Push("</u>"); break;
                            case StrikethroughSpan: sb.Append("<span style=\"text-decoration:line-through;\">"); close.Push("</span>"); break;
                            case URLSpan u: sb.Append("<a href=\"").Append(WebUtility.HtmlEncode(u.URL)).Append("\">"); close.Push("</a>"); break;
                            case ForegroundColorSpan f: sb.Append("<font color =\"#").Append((f.ForegroundColor & 0xffffff).ToString("x6")).Append("\">"); close.Push("</font>"); break;
                        }
                    }
                    // Android writes each character above 0x7E as a numeric entity and repeated
                    // spaces as &nbsp;, whereas WebUtility.HtmlEncode leaves spaces and many
                    // non-ASCII characters as they are.
                    sb.Append(WebUtility.HtmlEncode(s.Substring(i, next - i)));
                    while (close.Count > 0) sb.Append(close.Pop());
                    i = next;
                }
                sb.Append("</p>\n");
                start = pEnd;
            }
            return sb.ToString();
        }
    }
}

namespace Android.Text.Style
{
    public abstract class CharacterStyle : Java.Lang.Object
    {
        protected CharacterStyle() { }
        protected CharacterStyle(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        /// <summary>
        /// Only ClickableSpan and UnderlineSpan override this here; in Android, color, style, size
        /// and strikethrough spans also change the paint.
        /// </summary>
        public virtual void UpdateDrawState(TextPaint tp) { }
    }
    public abstract class MetricAffectingSpan : CharacterStyle { }

    public abstract class ClickableSpan : CharacterStyle
    {
        protected ClickableSpan() { }
        protected ClickableSpan(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public abstract void OnClick(View widget);
        /// <summary>
        /// Android's ClickableSpan also sets the paint color to its link color; here only the
        /// underline is set.
        /// </summary>
        public override void UpdateDrawState(TextPaint ds) { ds.UnderlineText = true; }
    }

    public class ForegroundColorSpan : CharacterStyle
    {
        public ForegroundColorSpan(Color color) { ForegroundColor = color.ToArgb(); }
        public ForegroundColorSpan(int color) { ForegroundColor = color; }
        protected ForegroundColorSpan(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public int ForegroundColor { get; }
    }
    public class BackgroundColorSpan : CharacterStyle
    {
        public BackgroundColorSpan(Color color) { BackgroundColor = color.ToArgb(); }
        public int BackgroundColor { get; }
    }
    public class StyleSpan : MetricAffectingSpan
    {
        public StyleSpan(TypefaceStyle style) { Style = style; }
        public TypefaceStyle Style { get; }
    }
    public class TypefaceSpan : MetricAffectingSpan
    {
        public TypefaceSpan(string family) { Family = family; }
        public string Family { get; }
    }
    public class URLSpan : ClickableSpan
    {
        public URLSpan(string url) { URL = url; }
        protected URLSpan(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public virtual string URL { get; }
        // Opens the link as Android does, with an ACTION_VIEW intent.
        public override void OnClick(View widget) => widget?.Context?.StartActivity(new Android.Content.Intent(Android.Content.Intent.ActionView, Android.Net.Uri.Parse(URL)));
    }
    public class UnderlineSpan : CharacterStyle { public override void UpdateDrawState(TextPaint ds) { ds.UnderlineText = true; } }
    public class StrikethroughSpan : CharacterStyle { }
    public class RelativeSizeSpan : MetricAffectingSpan { public RelativeSizeSpan(float proportion) { SizeChange = proportion; } public float SizeChange { get; } }
    public class AbsoluteSizeSpan : MetricAffectingSpan { public AbsoluteSizeSpan(int size, bool dip) { Size = size; Dip = dip; } public int Size { get; } public bool Dip { get; } }
}

namespace Android.Text.Method
{
    public interface IMovementMethod : IJavaObject { }
    public interface ITransformationMethod : IJavaObject { }
    public class LinkMovementMethod : Java.Lang.Object, IMovementMethod
    {
        public static LinkMovementMethod Instance { get; } = new LinkMovementMethod();
    }
    public class ScrollingMovementMethod : Java.Lang.Object, IMovementMethod { }
    public class PasswordTransformationMethod : Java.Lang.Object, ITransformationMethod
    {
        public static PasswordTransformationMethod Instance { get; } = new PasswordTransformationMethod();
    }
    public class HideReturnsTransformationMethod : Java.Lang.Object, ITransformationMethod
    {
        public static HideReturnsTransformationMethod Instance { get; } = new HideReturnsTransformationMethod();
    }
}

namespace Java.Lang
{
    public class IndexOutOfBoundsException : RuntimeException
    {
        public IndexOutOfBoundsException() { }
        public IndexOutOfBoundsException(string message) : base(message) { }
    }
}
