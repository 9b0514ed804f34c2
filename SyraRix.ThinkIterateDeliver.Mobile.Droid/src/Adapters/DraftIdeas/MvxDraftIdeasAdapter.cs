/*
 * Builds the row holders for the draft ideas list. Each row inflates Item_Challenge_View and is
 * wrapped in an MvxDraftIdeasHolder, which also receives the parent's context.
 */
using Android.Content;
using Android.Text;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Plugin.Color;
using MvvmCross.Plugin.Color.Platforms.Android;
using MvvmCross.Platforms.Android.Binding.BindingContext;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.Adapters.DraftIdeas
{
    public class MvxDraftIdeasAdapter : MvxRecyclerAdapter
    {
        public MvxDraftIdeasAdapter(IMvxAndroidBindingContext bindingContext) : base(bindingContext)
        {
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // Every holder gets its own binding context from the parent's context while sharing
            // this adapter's LayoutInflaterHolder.
            var bindingContext = new MvxAndroidBindingContext(parent.Context, BindingContext.LayoutInflaterHolder);

            // attachToRoot is false because the RecyclerView adds the row to the parent itself.
            var view = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.Item_Challenge_View, parent, false);
        
            return new MvxDraftIdeasHolder(parent.Context, view, bindingContext);
        }
    }
}
