/*
 * Builds the onboarding screen: an infinitely cycling pager of three slides, a row of dots that
 * follows the selected slide, and a fade effect on slides as they move away from the centre. The
 * fragment inflates the layout, gives the pager an OnboardingAdapter, and attaches a
 * PaginationDrawer and a TransformationListener to it. It then binds the sign-in button and the
 * version label to the view model. The adapter reports each slide twice, and both it and the dot
 * drawer use GetRealIndex to map a pager position back to a slide index.
 */
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Com.Gigamole.Infinitecycleviewpager;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Views.Fragments;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Theme;
using AndroidX.ViewPager.Widget;
using System;
using Environment = System.Environment;
using System.Collections.Generic;
using System.Linq;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.Views.Login.Onboarding
{
    [MvxFragmentPresentation(typeof(InitialViewModel), Resource.Id.content_frame)]
    [Register("FragmentOnBoardingView")]
    public class FragmentOnBoardingView : MvxFragment<OnBoardingViewModel>, View.IOnClickListener
    {
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // The theme is applied to the host activity before the layout is inflated, so the
            // inflated views are created after the theme is in place.
            ThemesDecorator.Instance().SetAppTheme(this.Activity);
            base.OnCreateView(inflater, container, savedInstanceState);
            var view = inflater.Inflate(Resource.Layout.fragment_onboarding, null);

            var appVersion = view.FindViewById<TextView>(Resource.Id.appVersion);
            Button signInButton = view.FindViewById<Button>(Resource.Id.BtnSignIn);
            HorizontalInfiniteCycleViewPager viewPager = view.FindViewById<HorizontalInfiniteCycleViewPager>(Resource.Id.itemtransformercontainer);

            viewPager.Adapter = new OnboardingAdapter(this.Activity);
            // Must follow the adapter assignment: the PaginationDrawer constructor draws dots at
            // once and reads _pager.Adapter, so a null adapter there would throw.
            viewPager.AddOnPageChangeListener(new PaginationDrawer(view));
            viewPager.OnInfiniteCyclePageTransformListener = new TransformationListener();

            var set = this.CreateBindingSet<FragmentOnBoardingView, OnBoardingViewModel>();
            set.Bind(signInButton).To(vm => vm.SignInCommand);
            set.Bind(appVersion).For(v => v.Text).To(vm => vm.AppVersion);
            // The bindings for the sign-in command and the version text only take effect once
            // Apply is called.
            set.Apply();

            return view;
        }

        /// <summary>
        /// Finishes the host activity whenever this listener receives a click.
        /// </summary>
        public void OnClick(View v)
        {
            Activity.Finish();
        }
    }

    /// <summary>
    /// Makes the pager see each slide several times: Count multiplies the slide count by the
    /// coefficient, and GetRealIndex folds a pager position back into slide range.
    /// </summary>
    public class MutipleSlidesAdapter : PagerAdapter
    {
        private readonly IEnumerable<OnboardingSlide> _slides;
        private readonly int _multiplyCoef;

        public MutipleSlidesAdapter(IEnumerable<OnboardingSlide> slides, int multiplyCoef)
        {
            _slides = slides;
            _multiplyCoef = multiplyCoef;
        }

        /// <summary>
        /// Example with 3 slides: position 4 is above 2, so it becomes 4 % 3 = 1; position 2 is
        /// returned unchanged. With no slides, count is 0 and any position of 0 or more reaches a
        /// modulo by zero, which throws.
        /// </summary>
        public int GetRealIndex(int position)
        {
            var count = GetRealCount();
            if (position > count - 1)
                position %= count;

            return position;
        }

        public override bool IsViewFromObject(View view, Java.Lang.Object @object)
        {
            return view.Equals(@object);
        }

        /// <summary>
        /// Recounts the slides on every read; with 3 slides and a coefficient of 2, the pager sees
        /// 6 pages.
        /// </summary>
        public override int Count => _slides.Count() * _multiplyCoef;

        public int GetRealCount()
        {
            return _slides.Count();
        }
    }

    public class OnboardingAdapter : MutipleSlidesAdapter
    {
        private readonly Context _context;

        /// <summary>
        /// Shared by every OnboardingAdapter instance. The order of this list fixes each slide's
        /// index and the order of the dots.
        /// </summary>
        private static readonly List<OnboardingSlide> Slides = new List<OnboardingSlide>
        {
            new OnboardingSlide("Create Ideas",
                $"Generate ideas and share them{Environment.NewLine}with others.",
                Resource.Mipmap.onboarding1),
            new OnboardingSlide("Discuss Your Ideas",
                $"Analyze your ideas{Environment.NewLine}with others.",
                Resource.Mipmap.onboarding2),
            new OnboardingSlide("Vote for Ideas",
                $"Vote for the best ideas{Environment.NewLine}and make them happen!",
                Resource.Mipmap.onboarding3),
        };

        /// <summary>
        /// A coefficient of 2 makes the three slides appear as six pager pages.
        /// </summary>
        public OnboardingAdapter(Context context) : base(Slides, 2)
        {
            _context = context;
        }

        public override bool IsViewFromObject(View view, Java.Lang.Object @object)
        {
            return view.Equals(@object);
        }

        /// <summary>
        /// Removes the view that InstantiateItem added. That view is also the key object, which is
        /// why IsViewFromObject compares the view with it directly.
        /// </summary>
        public override void DestroyItem(ViewGroup container, int position, Java.Lang.Object @object)
        {
            container.RemoveView((View)@object);
        }

        public override Java.Lang.Object InstantiateItem(ViewGroup container, int position)
        {
            var inflater = LayoutInflater.FromContext(_context);
            var slide = inflater.Inflate(Resource.Layout.fragment_onboarding_item, container, false);

            // The title goes into t2 and the description into t1. TransformationListener looks up
            // the same two IDs to fade them.
            var titleView = slide.FindViewById<TextView>(Resource.Id.t2);
            var descriptionView = slide.FindViewById<TextView>(Resource.Id.t1);
            var imageView = slide.FindViewById<ImageView>(Resource.Id.imageView);

            // Pager position 5 folds to index 2 and shows the third slide.
            var onboardingSlide = Slides[GetRealIndex(position)];
            titleView.Text = onboardingSlide.Title;
            descriptionView.Text = onboardingSlide.Description;
            imageView.SetImageResource(onboardingSlide.ImageResourceId);

            container.AddView(slide);

            return slide;
        }

        /// <summary>
        /// Returning PositionNone tells the pager that no item keeps its place after a data change,
        /// so it recreates every page.
        /// </summary>
        public override int GetItemPosition(Java.Lang.Object @object)
        {
            return PositionNone;
        }
    }

    /// <summary>
    /// Rebuilds the dot row inside dotsView each time a page is selected, colouring the current
    /// slide's dot as active.
    /// </summary>
    public class PaginationDrawer : Java.Lang.Object, ViewPager.IOnPageChangeListener
    {
        private readonly View _ctx;
        private readonly LinearLayout _paginationContainer;
        private readonly HorizontalInfiniteCycleViewPager _pager;

        private readonly Color _activePageColor;
        private readonly Color _inactivePageColor;

        public PaginationDrawer(View context)
        {
            _ctx = context;
            _paginationContainer = _ctx.FindViewById<LinearLayout>(Resource.Id.dotsView);
            _pager = _ctx.FindViewById<HorizontalInfiniteCycleViewPager>(Resource.Id.itemtransformercontainer);

            _activePageColor = GetColorSafe(Resource.Color.active);
            _inactivePageColor = GetColorSafe(Resource.Color.inactive);

            // Draws the first dots before any page selection, with the first slide marked active.
            SetDotStatus(0);
        }

        public void OnPageScrolled(int position, float positionOffset, int positionOffsetPixels)
        {
        }

        public void OnPageScrollStateChanged(int state)
        {
        }

        public void OnPageSelected(int position)
        {
            // The position argument is ignored. The pager's RealItem is used instead, and it is
            // folded again in SetDotStatus.
            var currentPageIndex = _pager.RealItem;

            SetDotStatus(currentPageIndex);
        }

        /// <summary>
        /// With a MutipleSlidesAdapter, counts and indices are taken from the real slides. Example:
        /// with 3 slides, index 4 folds to 1, so three dots are drawn and the second is active. Any
        /// other adapter uses its raw Count and the unfolded index.
        /// </summary>
        private void SetDotStatus(int currentPageIndex1)
        {
            int viewCount;
            var currentPageIndex2 = currentPageIndex1;

            var adapter = _pager.Adapter as MutipleSlidesAdapter;

            if (adapter != null)
            {
                viewCount = adapter.GetRealCount();
                currentPageIndex2 = adapter.GetRealIndex(currentPageIndex1);
            }
            else
            {
                viewCount = _pager.Adapter.Count;
            }

            // Skips only an index greater than the count. An index equal to the count still
            // redraws, and every dot is then inactive.
            if (currentPageIndex2 > viewCount)
                return;

            // The old dots are cleared first so that each call leaves exactly viewCount dots.
            _paginationContainer.RemoveAllViews();

            for (int i = 0; i < viewCount; i++)
            {
                // Each dot is a TextView whose character comes from an HTML entity, parsed through
                // FromHtmlWrapper rather than set as plain text.
                var pageIndicatorView = new TextView(_ctx.Context)
                {
                    TextFormatted = FromHtmlWrapper("&#8226;"),
                    TextSize = 30,
                };

                if (i == currentPageIndex2)
                    pageIndicatorView.SetTextColor(_activePageColor);
                else
                    pageIndicatorView.SetTextColor(_inactivePageColor);

                _paginationContainer.AddView(pageIndicatorView);
            }
        }

        private static Android.Text.ISpanned FromHtmlWrapper(string input)
        {
#pragma warning disable 618
            if ((int)Build.VERSION.SdkInt >= (int)BuildVersionCodes.N)
                return Android.Text.Html.FromHtml(input, Android.Text.FromHtmlOptions.ModeLegacy);

            return Android.Text.Html.FromHtml(input);
#pragma warning restore 618
        }

        /// <summary>
        /// From API level M, resolves the colour against the view's theme; on older levels it uses
        /// the theme-less overload.
        /// </summary>
        private Color GetColorSafe(int resourceId)
        {
#pragma warning disable 618
            if ((int)Build.VERSION.SdkInt >= (int)BuildVersionCodes.M)
                return _ctx.Resources.GetColor(resourceId, _ctx.Context.Theme);

            return _ctx.Resources.GetColor(resourceId);
#pragma warning restore 618
        }
    }

    /// <summary>
    /// After each page transform, sets the page's opacity from its distance to the centre.
    /// </summary>
    public class TransformationListener : Java.Lang.Object, IOnInfiniteCyclePageTransformListener
    {
        public void OnPostTransform(View view, float p1)
        {
            // Example: an offset of -0.25 gives an alpha of 0.75. An offset of 1 or more leaves
            // the alpha at 0, fully hidden.
            var absolutePositionOffset = Math.Abs(p1);
            float nextAlpha = 0;

            if (absolutePositionOffset < 1)
            {
                nextAlpha = 1 - absolutePositionOffset;
            }

            var title = view.FindViewById<TextView>(Resource.Id.t2);
            var description = view.FindViewById<TextView>(Resource.Id.t1);

            // Child alpha multiplies with the page's own alpha, so at 0.75 the title and
            // description render at about 0.56.
            title.Alpha = nextAlpha;
            description.Alpha = nextAlpha;
            view.Alpha = nextAlpha;
        }

        public void OnPreTransform(View p0, float p1)
        {
        }
    }

    /// <summary>
    /// Holds the text and image resource ID for one onboarding slide, as read by
    /// OnboardingAdapter.InstantiateItem.
    /// </summary>
    public class OnboardingSlide
    {
        public OnboardingSlide(string title, string description, int imageResourceId)
        {
            Title = title;
            Description = description;
            ImageResourceId = imageResourceId;
        }
        public string Title { get; set; }
        public string Description { get; set; }
        public int ImageResourceId { get; set; }
    }
}
