/*
 * Builds a horizontal formatting toolbar for a RichTextEditor. It places a group of bold, italic
 * and underline buttons, then heading and link buttons. Each button raises a private
 * StyleChangeRequested event with its own style argument, and the event is forwarded to the
 * attached editor's OnStyleChangeRequested. The buttons are built only when TextView is assigned,
 * not by the constructors.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Widget;
using MvvmCross.DroidX.RecyclerView;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Misc;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Mentions;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.CustomControls
{
    public class RichTextFormatter : LinearLayout
    {
        private RichTextEditor _textView;
        event EventHandler<HtmlEditorStyleArgs> StyleChangeRequested;

        public RichTextEditor TextView
        {
            get => _textView;
            set
            {
                // Detaches the old editor first, so only the current editor receives style
                // requests.
                if (_textView != null)
                    StyleChangeRequested -= _textView.OnStyleChangeRequested;
                _textView = value;
                Orientation = Orientation.Horizontal;
                // Clearing before rebuilding means reassigning the editor replaces the toolbar
                // instead of adding a second set of buttons.
                RemoveAllViews();
                AddControllButtons();
                // Removing before adding keeps exactly one subscription, even when the same editor
                // is assigned again.
                StyleChangeRequested -= _textView.OnStyleChangeRequested;
                StyleChangeRequested += _textView.OnStyleChangeRequested;
            }
        }

        public RichTextFormatter(Context context) : base(context)
        {
        }

        public RichTextFormatter(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public RichTextFormatter(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs,
            defStyleAttr)
        {
        }

        public RichTextFormatter(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context,
            attrs, defStyleAttr, defStyleRes)
        {
        }

        protected RichTextFormatter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
        
        void AddControllButtons()
        {
            var textStyleButtons = GetTextStyleButtons();
            // The group wraps its width and fills the toolbar's height, and 32dp separates it from
            // the heading button.
            var lp = new LayoutParams(-2, -1)
            {
                MarginEnd = DpToPx(32)
            };

            AddView(textStyleButtons, lp);

            AddControlButton(this, 32, Resource.Drawable.heading_button, new HtmlEditorStyleArgs(HtmlEditorStyle.Large));
            AddControlButton(this, 0, Resource.Drawable.href_button, new HtmlEditorStyleArgs(HtmlEditorStyle.Link));
        }

        private LinearLayout GetTextStyleButtons()
        {
            var linearLayout = new LinearLayout(Context) {Orientation = Orientation.Horizontal};

            AddControlButton(linearLayout, 16, Resource.Drawable.bold_button,
                new HtmlEditorStyleArgs(HtmlEditorStyle.Bold));

            AddControlButton(linearLayout, 16, Resource.Drawable.italic_button,
                new HtmlEditorStyleArgs(HtmlEditorStyle.Italic));

            AddControlButton(linearLayout, 16, Resource.Drawable.underline_button,
                new HtmlEditorStyleArgs(HtmlEditorStyle.Underline));

            return linearLayout;
        }
        /// <summary>
        /// Each button is a 36dp square with a transparent background; the args object is captured
        /// per button, so each click sends its own style.
        /// </summary>
        private void AddControlButton(LinearLayout viewToAdd, int marginEnd, int icon, HtmlEditorStyleArgs args)
        {
            ImageButton button = new ImageButton(Context);
            button.SetBackgroundColor(new Color(Color.Transparent));
            button.SetImageResource(icon);
            button.Click += (sender, e) => { StyleChangeRequested(this, args); };
            LayoutParams lp = new LayoutParams(DpToPx(36), DpToPx(36));
            lp.MarginEnd = DpToPx(marginEnd);
            viewToAdd.AddView(button, lp);
        }
        /// <summary>
        /// Same dp-to-pixel conversion as the mention panel: at density 3, 36dp becomes 108 pixels.
        /// </summary>
        private int DpToPx(int dp)
        {
            var metrics = Context.Resources.DisplayMetrics;
            var px = Math.Round(dp * metrics.Density);

            return (int)px;
        }
    }
}
