/*
 * Event arguments that carry a single HtmlEditorStyle value from the raiser to its handlers.
 */
using System;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Misc
{
    public class HtmlEditorStyleArgs : EventArgs
    {
        public HtmlEditorStyle Style;

        public HtmlEditorStyleArgs(HtmlEditorStyle style)
        {
            Style = style;
        }
    }
}
