/*
 * Builds and runs a mention picker: a vertical panel with a results list above a one-line search
 * field, used to pick a user to mention. Callers must call ConfigureViews before showing the
 * panel, because the Visibility override reads SearchField. Showing the panel clears the field and
 * focuses it. Hiding it returns focus to the editor passed to SetTextView. An optional backdrop
 * view always mirrors the panel's visibility, and tapping it hides the panel. UserSelected raises
 * MentionSelected and closes the panel.
 */
using System;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Runtime;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Widget;
using MvvmCross.DroidX.RecyclerView;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Mentions;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.CustomControls
{
    public class MentionsView : LinearLayout
    {
        private nint sizeChangedToken = 1;
        public EditText SearchField { get; set; }
        /// <summary>
        /// Created in ConfigureViews and placed above the search row; this class sets no adapter or
        /// items on it.
        /// </summary>
        public MvxRecyclerView TableViewResults;
        
        private RelativeLayout _backgroundView;
        private EditText _textView;
        public event Action<UserProfileShortModel> MentionSelected;

        protected MentionsView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public MentionsView(Context context) : base(context)
        {
        }

        public MentionsView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public MentionsView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        public MentionsView(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(
            context, attrs, defStyleAttr, defStyleRes)
        {
        }

        public RelativeLayout BackgroundView
        {
            get => _backgroundView;
            // Each assignment adds a new click handler that hides the whole panel, so tapping the
            // backdrop dismisses the picker.
            set
            {
                _backgroundView = value;
                _backgroundView.Clickable = true;
                _backgroundView.Click += (sender, e) => { Visibility = ViewStates.Gone; };
            }
        }

        /// <summary>
        /// Must run once before the panel is shown; the constructors create no child views.
        /// </summary>
        public void ConfigureViews()
        {
            Orientation = Orientation.Vertical;
            TableViewResults = new MvxRecyclerView(Context, null);

            LayoutParams layoutParams = new LayoutParams(LayoutParams.MatchParent, LayoutParams.WrapContent);
            layoutParams.TopMargin = DpToPx(2);
            TableViewResults.Clickable = true;
            AddView(TableViewResults, layoutParams);


            LinearLayout linearLayout = new LinearLayout(Context);
            linearLayout.Orientation = Orientation.Horizontal;
            // The search row has a fixed height of 52dp, while the results list above it wraps its
            // content.
            LayoutParams layoutParamsSearchField = new LayoutParams(LayoutParams.MatchParent, DpToPx(52));
            layoutParamsSearchField.TopMargin = DpToPx(2);
            SearchField = new EditText(Context);
            SearchField.TextSize = (float) 14;
            SearchField.InputType = InputTypes.TextFlagNoSuggestions;
            SearchField.Hint = "Start entering name or surname...";
            SearchField.BackgroundTintList = ColorStateList.ValueOf(Color.Transparent);
            SearchField.KeyPress += OnKeyPressed;
            LinearLayout.LayoutParams layoutParamsInnerSearchField =
                new LinearLayout.LayoutParams(LayoutParams.MatchParent, LayoutParams.WrapContent);
            layoutParamsInnerSearchField.LeftMargin = DpToPx(24);
            layoutParamsInnerSearchField.RightMargin = DpToPx(24);
            layoutParamsInnerSearchField.Gravity = GravityFlags.CenterVertical;
            linearLayout.AddView(SearchField, layoutParamsInnerSearchField);

            // Set after SearchField exists, because the overridden setter touches it; the panel
            // starts hidden, and hiding only asks the attached editor, if any, for focus.
            Visibility = ViewStates.Gone;
            AddView(linearLayout, layoutParamsSearchField);
        }

        /// <summary>
        /// Only Enter is consumed, and it closes the panel; all other keys stay unhandled so the
        /// field receives them normally.
        /// </summary>
        void OnKeyPressed(object sender, View.KeyEventArgs e)
        {
            e.Handled = false;
            if (e.KeyCode == Keycode.Enter)
            {
                Visibility = ViewStates.Gone;
                e.Handled = true;
            }
        }
        
        /// <summary>
        /// The base value is set first, then focus and the backdrop are synced, so every show or
        /// hide through this property keeps those three in step.
        /// </summary>
        public override ViewStates Visibility
        {
            get => base.Visibility;
            set
            {
                base.Visibility = value;

                if (value == ViewStates.Visible)
                {
                    // Clearing on open means a query from an earlier session never reappears.
                    SearchField.Text = string.Empty;
                    SearchField.RequestFocus();
                }
                else
                {
                    _textView?.RequestFocus();
                }

                // The backdrop gets the same value, so Gone hides it too and Visible shows it.
                if (BackgroundView != null) 
                    BackgroundView.Visibility = value;
            }
        }

        public void SetTextView(EditText textView)
        {
            _textView = textView;
        }

        /// <summary>
        /// Converts density-independent pixels to physical pixels using banker's rounding; at
        /// density 2.625, 52dp gives 136.5, which rounds to 136.
        /// </summary>
        private int DpToPx(int dp)
        {
            var metrics = Context.Resources.DisplayMetrics;
            var px = Math.Round(dp * metrics.Density);

            return (int) px;
        }

        /// <summary>
        /// Listeners run before the panel hides, and hiding then moves focus back to the attached
        /// editor.
        /// </summary>
        public void UserSelected(UserProfileShortModel userProfile)
        {
            MentionSelected?.Invoke(userProfile);
            Visibility = ViewStates.Gone;
            SearchField.Text = string.Empty;
        }
    }
}
