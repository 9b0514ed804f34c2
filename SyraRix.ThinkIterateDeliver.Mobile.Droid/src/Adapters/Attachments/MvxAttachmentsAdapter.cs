/*
 * Supplies attachment rows to a RecyclerView through MvvmCross binding. For each row it inflates
 * the attachment cell layout and wraps it in a holder that gets its own binding context, built on
 * the adapter's layout inflater holder.
 */
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.ViewModels;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.Think;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.Adapters.Attachments
{
    public class MvxAttachmentsAdapter : MvxRecyclerAdapter
    {
        public MvxAttachmentsAdapter(IMvxAndroidBindingContext bindingContext) : base(bindingContext)
        {
        }

        public override AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var bindingContext = new MvxAndroidBindingContext(parent.Context, BindingContext.LayoutInflaterHolder);

	        // The parent is passed only for layout params; attachToRoot is false because the
	        // RecyclerView attaches the row view itself.
	        var itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.cv_idea_attachment, parent, false);

            return new MvxAttachmentHolder(parent.Context, itemView, bindingContext);
        }
    }
}
