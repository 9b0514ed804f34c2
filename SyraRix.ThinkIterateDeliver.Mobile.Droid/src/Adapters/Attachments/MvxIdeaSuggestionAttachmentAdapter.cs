/*
 * Creates the view holders for a RecyclerView of attachment items: every item, whatever its view
 * type, is inflated from the vh_attachment_addmedia layout and wrapped in an
 * MvxIdeaSuggestionAttachmentHolder.
 */
using Android.Content;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using MvvmCross.Binding.Extensions;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.Adapters.Attachments
{
    public class MvxIdeaSuggestionAttachmentAdapter : MvxRecyclerAdapter
    {
        public MvxIdeaSuggestionAttachmentAdapter(IMvxAndroidBindingContext bindingContext) : base(bindingContext)
        {
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // Each holder gets its own binding context, which reuses the adapter's layout inflater
            // holder, so its bindings stay apart from other rows.
            var bindingContext = new MvxAndroidBindingContext(parent.Context, this.BindingContext.LayoutInflaterHolder) as IMvxAndroidBindingContext;
            // attachToRoot is false because RecyclerView adds the row to the parent itself, and a
            // view that already has a parent cannot be added again.
            var itemBindingView = LayoutInflater
                .From(parent.Context)
                .Inflate(Resource.Layout.vh_attachment_addmedia, parent, false);
            var vh_IdeaSuggestionAttachment = new MvxIdeaSuggestionAttachmentHolder(
                parent.Context,
                itemBindingView,
                bindingContext);
            return vh_IdeaSuggestionAttachment;
        }
    }
}
