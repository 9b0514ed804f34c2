/*
 * Supplies leaderboard rows for a RecyclerView. Each view holder gets its own binding context and
 * an inflated item layout. Each holder also receives whatever profile widget is set on vInfoUser
 * at the moment that holder is created.
 */
using Android.Views;
using AndroidX.RecyclerView.Widget;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Views.Main;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.Adapters.Achievements
{
	public class LeaderBoardAdapter : MvxRecyclerAdapter
	{
		/// <summary>
		/// This is read only inside OnCreateViewHolder, so assign it before the list creates rows;
		/// holders built earlier keep the value they were given.
		/// </summary>
		public FragmentUserProfileWidget vInfoUser { get; set; }

		public LeaderBoardAdapter(IMvxAndroidBindingContext bindingContext)
			: base(bindingContext)
		{
		}

		public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
		{
			IMvxAndroidBindingContext context = new MvxAndroidBindingContext(parent.Context, BindingContext.LayoutInflaterHolder);
			var view = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.view_leaderboard_item, parent, false);

			return new LeaderBoardHolder(view, context, parent, vInfoUser);
		}
	}
}
