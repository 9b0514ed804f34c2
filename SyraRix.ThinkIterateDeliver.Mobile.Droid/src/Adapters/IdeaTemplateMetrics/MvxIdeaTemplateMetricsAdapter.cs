/*
 * Shows idea template answer metrics in a RecyclerView, one idea_metric_item_template row per
 * answer. The adapter gives each row a holder with its own binding context. The holder looks up
 * its three text views once, then waits for a data context before binding them to the question
 * name, the question's display metric name and the answer's display value.
 */
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.v2.Think.Idea;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.Adapters.IdeaTemplateMetrics
{
    public class MvxIdeaTemplateMetricsAdapter : MvxRecyclerAdapter
    {
        public MvxIdeaTemplateMetricsAdapter(IMvxAndroidBindingContext bindingContext) : base(bindingContext)
        {
        }

        public override AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder OnCreateViewHolder(
            ViewGroup parent, int viewType)
        {
            // Each row gets a binding context of its own, built from the parent's Android context
            // and the adapter's shared layout inflater holder, so each holder binds to its own
            // item.
            var context = new MvxAndroidBindingContext(parent.Context, BindingContext.LayoutInflaterHolder);

            var view = LayoutInflater
                .From(parent.Context)
                .Inflate(Resource.Layout.idea_metric_item_template, parent, false);

            return new IdeaTemplateMetricHolder(view, context);
        }

    }

    public class IdeaTemplateMetricHolder : MvxRecyclerViewHolder
    {
        public IdeaTemplateMetricHolder(Android.Views.View itemView,
            IMvxAndroidBindingContext context) : base(itemView, context)
        {
            var tvMetricName = itemView.FindViewById<TextView>(Resource.Id.tv_metric_name);
            var tvMetricType = itemView.FindViewById<TextView>(Resource.Id.tv_metric_type);
            var tvMetricValue = itemView.FindViewById<TextView>(Resource.Id.tv_metric_value);

            // DelayBind defers the binding set until a data context is assigned, so the bindings
            // target an IdeaTemplateAnswerModel rather than nothing.
            this.DelayBind(() =>
            {
                var set = this.CreateBindingSet<IdeaTemplateMetricHolder, IdeaTemplateAnswerModel>();
                set.Bind(tvMetricName).For(i => i.Text).To(vm => vm.Question.Name);
                set.Bind(tvMetricType).For(i => i.Text).To(vm => vm.Question.DisplayMetricName);
                set.Bind(tvMetricValue).For(i => i.Text).To(vm => vm.DisplayMetricValue);
                set.Apply();
            });
        }
    }
}
