/*
 * A vertical panel for picking a hashtag, with a results list above a row holding a "#" label and
 * a filtered text field. ConfigureViews builds all children and must run before the view is shown,
 * since the Visibility override uses SearchField. Pressing Enter with text raises HashTagSelected
 * with a lowercased tag; Enter on an empty field just hides the panel. Showing the panel clears
 * and focuses the field. Hiding it returns focus to the editor passed to SetTextView. An optional
 * BackgroundView follows the panel's visibility and hides the panel when tapped.
 */
using System;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Text;
using Android.Text.Style;
using Android.Util;
using Android.Views;
using Android.Widget;
using MvvmCross.DroidX.RecyclerView;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Misc;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.CustomControls
{
    public class HashTagsView : LinearLayout
    {
        /// <summary>
        /// Passed to InputFilterLengthFilter below, so the field accepts at most 31 characters.
        /// </summary>
        private const int _searchFieldMaxLenght = 31;
        public EditText SearchField { get; set; }
        /// <summary>
        /// Null until ConfigureViews runs; callers attach their adapter after that.
        /// </summary>
        public MvxRecyclerView TableViewResults;

        private RelativeLayout _backgroundView;
        private EditText _textView;

        public event Action<HashTagModel> HashTagSelected;

        protected HashTagsView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {

        }

        public HashTagsView(Context context) : base(context)
        {
        }

        public HashTagsView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public HashTagsView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        public HashTagsView(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
        }

        /// <summary>
        /// The value must not be null. Each assignment adds another click handler that hides the
        /// panel, and the panel's Visibility setter then hides this background too.
        /// </summary>
        public RelativeLayout BackgroundView
        {
            get => _backgroundView;
            set
            {
                this._backgroundView = value;
                _backgroundView.Clickable = true;
                _backgroundView.Click += (sender, e) =>
                {
                    Visibility = ViewStates.Gone;
                };
            }
        }

        /// <summary>
        /// Constructors create no children, so this must be called once after construction. Calling
        /// it again would add a second list and search row.
        /// </summary>
        public void ConfigureViews()
        {
            Orientation = Orientation.Vertical;

            TableViewResults = new MvxRecyclerView(Context, null);
            var tableViewResultsParams = new LayoutParams(LayoutParams.MatchParent, LayoutParams.WrapContent);
            // DpToPx scales by screen density, e.g. 2 dp at density 1.5 gives 3 px.
            tableViewResultsParams.TopMargin = DpToPx(2);
            TableViewResults.Clickable = true;
            AddView(TableViewResults, tableViewResultsParams);

            var searchContainer = new LinearLayout(Context);
            searchContainer.Orientation = Orientation.Horizontal;
            var searchContainerParams = new LayoutParams(LayoutParams.MatchParent, DpToPx(52));
            searchContainerParams.TopMargin = DpToPx(2);

            var tvHash = new TextView(Context)
            {
                TextSize = 14,
                Text = "#",
                Gravity = GravityFlags.CenterVertical,
            };
            var tvHashLayout = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.WrapContent, DpToPx(48));
            tvHashLayout.TopMargin = DpToPx(2);
            tvHashLayout.LeftMargin = DpToPx(24);
            searchContainer.AddView(tvHash, tvHashLayout);

            SearchField = new EditText(Context);
            SearchField.TextSize = 14;
            // Combining the visible-password variation with the no-suggestions flag asks the
            // keyboard not to offer word suggestions for tags.
            SearchField.InputType = InputTypes.TextVariationVisiblePassword | InputTypes.TextFlagNoSuggestions;
            // Filters run in array order: HashTagFilter first, then the 31-character cap.
            SearchField.SetFilters(new IInputFilter[] { new HashTagFilter(), new InputFilterLengthFilter(_searchFieldMaxLenght) });

            SearchField.BackgroundTintList = Android.Content.Res.ColorStateList.ValueOf(Android.Graphics.Color.Transparent);
            SearchField.KeyPress += OnKeyPressed;

            var tvSearchLayout = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent,
                LinearLayout.LayoutParams.WrapContent);
            tvSearchLayout.RightMargin = DpToPx(24);
            tvSearchLayout.LeftMargin = DpToPx(-3);
            tvSearchLayout.Gravity = GravityFlags.CenterVertical;
            searchContainer.AddView(SearchField, tvSearchLayout);

            // Setting Gone goes through the overridden setter, which may move focus to the
            // registered editor if SetTextView was already called.
            Visibility = ViewStates.Gone;
            AddView(searchContainer, searchContainerParams);
        }

        private void OnKeyPressed(object sender, View.KeyEventArgs e)
        {
            // Keys other than Enter stay unhandled so they reach the field as normal typing.
            e.Handled = false;

            if (e.KeyCode == Keycode.Enter)
            {
                if (!String.IsNullOrEmpty(SearchField.Text))
                {
                    // For example, typing "Mobile" produces a tag named "mobile" with an empty
                    // Guid as its Id.
                    var addedTag = new HashTagModel { Id = Guid.Empty, Name = SearchField.Text.ToLower() };
                    TagSelected(addedTag);
                }
                else
                {
                    Visibility = ViewStates.Gone;
                }

                // Enter is consumed in both branches, so it never reaches the field as input.
                e.Handled = true;
            }
        }
        /// <summary>
        /// Also hides or shows BackgroundView, keeping the overlay in step with the panel.
        /// </summary>
        public override ViewStates Visibility
        {
            get { return base.Visibility; }
            set
            {
                base.Visibility = value;
                if (value == ViewStates.Visible)
                {
                    // Clearing on every show stops an earlier query from lingering when the panel
                    // reopens.
                    SearchField.Text = string.Empty;
                    SearchField.RequestFocus();
                }
                else if (_textView != null)
                {
                    _textView.RequestFocus();
                }
                if (BackgroundView != null)
                    BackgroundView.Visibility = value;
            }
        }

        public void SetTextView(EditText textView)
        {
            _textView = textView;
        }

        private int DpToPx(int dp)
        {
            float density = Context.Resources.DisplayMetrics.Density;
            // Rounds rather than truncates, e.g. 52 dp at density 2.75 is 143 px.
            return (int)Math.Round(dp * density);
        }

        /// <summary>
        /// Used by the Enter path and callable from outside, for example by list items. Handlers
        /// run before the panel hides, and hiding then hands focus back to the registered editor.
        /// </summary>
        public void TagSelected(HashTagModel userProfile)
        {
            HashTagSelected?.Invoke(userProfile);

            Visibility = ViewStates.Gone;
            SearchField.Text = string.Empty;
        }
    }
}
