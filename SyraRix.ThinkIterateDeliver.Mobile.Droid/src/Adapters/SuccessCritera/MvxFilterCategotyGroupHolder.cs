/*
 * Builds a row for one category group in a filter list. It shows the group name and hosts a nested
 * recycler of the group's categories, fed by a MvxChallengeCategoriesAdapter in filter mode. The
 * user can fold that nested list open or closed. No separate flag holds the expanded state: the
 * click handler reads which arrow icon is showing to choose the next state. Colors for the arrow,
 * name and separator are picked once, at construction, from the current theme.
 */
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using FFImageLoading.Cross;
using MvvmCross.Binding.BindingContext;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Categories;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Adapters.ChallengeCategories;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Theme;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.Adapters.SuccessCritera
{
	public class MvxFilterCategotyGroupHolder : MvxRecyclerViewHolder
	{
		/// <summary>
		/// These are kept as fields because the expand click handler toggles them after the
		/// constructor returns.
		/// </summary>
		private RelativeLayout rlCategories;
		private View vCategoriesSeparator;
		private MvxSvgCachedImageView ivArrowIconSubcategories;

		/// <summary>
		/// These names double as the toggle state: the click handler compares ImagePath with
		/// ArrowDownIcon, so the assigned and compared strings must stay identical.
		/// </summary>
		private string ArrowUpIcon => "arrowup_icon16.svg";
		private string ArrowDownIcon => "arrowdown_icon16.svg";
		public Android.App.Activity ParentContext { get; set; }

		public MvxFilterCategotyGroupHolder(Context nativeContext, View itemView, IMvxAndroidBindingContext context) : base(itemView, context)
		{
			var tvCategoryName = itemView.FindViewById<TextView>(Resource.Id.tvCategoryName);
			ivArrowIconSubcategories = itemView.FindViewById<MvxSvgCachedImageView>(Resource.Id.ivArrowIconSubcategories);
			rlCategories = itemView.FindViewById<RelativeLayout>(Resource.Id.rlCategories);
			var rlExpandCategory = itemView.FindViewById<RelativeLayout>(Resource.Id.rlExpandCategory);
			vCategoriesSeparator = itemView.FindViewById<View>(Resource.Id.vCategoriesSeparator);
			var rvCategories = itemView.FindViewById<MvxRecyclerView>(Resource.Id.rvCategories);

			// The nested list is set up only when the layout contains rvCategories. HasFixedSize
			// tells RecyclerView that its own size does not change with the adapter contents.
			if (rvCategories != null)
			{
				rvCategories.HasFixedSize = true;
				// Orientation 1 is LinearLayoutManager.Vertical, and false means the items are not
				// laid out in reverse.
				var layoutManager = new AndroidX.RecyclerView.Widget.LinearLayoutManager(ParentContext, 1, false);
				var adapter = new MvxChallengeCategoriesAdapter(BindingContext as IMvxAndroidBindingContext)
				{
					IsFilter = true,
				};

				rvCategories.SetLayoutManager(layoutManager);
				rvCategories.Adapter = adapter;
			}

			this.DelayBind(() =>
			{
				var set = this.CreateBindingSet<MvxFilterCategotyGroupHolder, CategoryGroup>();

				set.Bind(tvCategoryName).For(v => v.Text).To(vm => vm.Name);
				set.Bind(rvCategories).For(v => v.ItemsSource).To(m => m.Categories);

				set.Apply();
			});

			// Every row starts collapsed with the down arrow; the whole rlExpandCategory area, not
			// only the arrow, toggles it.
			rlCategories.Visibility = ViewStates.Gone;
			ivArrowIconSubcategories.ImagePath = ArrowDownIcon;
			rlExpandCategory.Click += IvArrowIconSubcategories_Click;

			if (ThemesDecorator.Instance().GetCurentTheme() == Themes.Light)
			{
				ivArrowIconSubcategories.SetColorFilter(new Color(Color.Black), PorterDuff.Mode.SrcIn);
				tvCategoryName.SetTextColor(Color.ParseColor("#A3A3A3"));
				vCategoriesSeparator.SetBackgroundColor(Color.ParseColor("#E4E4E4"));
			}
			else
			{
				ivArrowIconSubcategories.SetColorFilter(new Color(Color.White), PorterDuff.Mode.SrcIn);
				tvCategoryName.SetTextColor(Color.ParseColor("#E4E4E4"));
				vCategoriesSeparator.SetBackgroundColor(Color.ParseColor("#767676"));
			}
		}

		/// <summary>
		/// A down arrow means collapsed, so the handler switches to the up arrow and shows
		/// rlCategories. Any other path collapses the list and restores the down arrow.
		/// </summary>
		private void IvArrowIconSubcategories_Click(object sender, System.EventArgs e)
		{
			if (ivArrowIconSubcategories.ImagePath == ArrowDownIcon)
			{
				ivArrowIconSubcategories.ImagePath = ArrowUpIcon;
				rlCategories.Visibility = ViewStates.Visible;
			}
			else
			{
				ivArrowIconSubcategories.ImagePath = ArrowDownIcon;
				rlCategories.Visibility = ViewStates.Gone;
			}
		}
	}
}
