/*
 * Inflates linked-idea cards for a recycler list and gives each LinkedIdeaHolder its own binding
 * context together with the user-profile widget held in vInfoUser.
 */
using Android.Views;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Views.Main;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.Adapters
{
    public class LinkedIdeasAdapter : MvxRecyclerAdapter
    {
        /// <summary>
        /// Read each time a holder is created, so it should be assigned before the list creates
        /// rows, or holders receive null.
        /// </summary>
        public FragmentUserProfileWidget vInfoUser { get; set; }
        public LinkedIdeasAdapter(IMvxAndroidBindingContext bindingContext) : base(bindingContext)
        {
        }

        public override AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var bindingContext = new MvxAndroidBindingContext(parent.Context, BindingContext.LayoutInflaterHolder);
            View view = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.view_linked_idea_card, parent, false);

            return new LinkedIdeaHolder(view, bindingContext, vInfoUser);
        }
    }
}
