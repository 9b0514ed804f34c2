// Stand-in for MvvmCross's bindable RecyclerView (DroidX): the list view, its adapter over an ItemsSource that follows INotifyCollectionChanged, and the view holder whose DataContext is its item.
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Windows.Input;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using MvvmCross.Base;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Extensions;
using MvvmCross.Platforms.Android.Binding.BindingContext;

namespace MvvmCross.DroidX.RecyclerView
{
    using AndroidX.RecyclerView.Widget;

    public interface IMvxRecyclerViewHolder : IMvxBindingContextOwner
    {
        object DataContext { get; set; }
        ICommand Click { get; set; }
        ICommand LongClick { get; set; }
        void OnViewRecycled();
        void OnAttachedToWindow();
    }

    /// <summary>A RecyclerView whose ItemsSource, ItemTemplateId and item commands live in its MvxRecyclerAdapter (a default one until the app
    /// sets its own; setting another adapter carries them over).</summary>
    public class MvxRecyclerView : RecyclerView
    {
        public MvxRecyclerView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            var itemTemplateId = attrs?.AsMap().Reference("MvxItemTemplate") ?? 0;
            SetAdapter(new MvxRecyclerAdapter(new MvxAndroidBindingContext(context, null)) { ItemTemplateId = itemTemplateId });
        }

        public MvxRecyclerView(Context context, IAttributeSet attrs, int defStyle) : this(context, attrs) { }

        protected MvxRecyclerView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public new MvxRecyclerAdapter Adapter
        {
            get => GetAdapter() as MvxRecyclerAdapter;
            set => SetAdapter(value);
        }

        public override void SetAdapter(Adapter value)
        {
            if (GetAdapter() is MvxRecyclerAdapter old && value is MvxRecyclerAdapter next && !ReferenceEquals(old, next))
            {
                if (next.ItemsSource == null)
                    next.ItemsSource = old.ItemsSource;
                if (next.ItemTemplateId == 0)
                    next.ItemTemplateId = old.ItemTemplateId;
                next.ItemClick ??= old.ItemClick;
                next.ItemLongClick ??= old.ItemLongClick;
                old.ItemsSource = null;
            }
            base.SetAdapter(value);
        }

        public IEnumerable ItemsSource
        {
            get => Adapter?.ItemsSource;
            set { if (Adapter != null) Adapter.ItemsSource = value; }
        }

        public int ItemTemplateId
        {
            get => Adapter?.ItemTemplateId ?? 0;
            set { if (Adapter != null) Adapter.ItemTemplateId = value; }
        }

        public ICommand ItemClick
        {
            get => Adapter?.ItemClick;
            set { if (Adapter != null) Adapter.ItemClick = value; }
        }

        public ICommand ItemLongClick
        {
            get => Adapter?.ItemLongClick;
            set { if (Adapter != null) Adapter.ItemLongClick = value; }
        }
    }

    /// <summary>One item per element of ItemsSource; a collection change rebuilds the list (through the main-thread dispatcher). By default the
    /// view type is ItemTemplateId and a holder inflates that layout with its own binding context; binding a holder sets its DataContext to the item.</summary>
    public class MvxRecyclerAdapter : RecyclerView.Adapter
    {
        private IEnumerable _itemsSource;
        private INotifyCollectionChanged _subscribed;

        public MvxRecyclerAdapter() : this(null) { }

        public MvxRecyclerAdapter(IMvxAndroidBindingContext bindingContext)
        {
            BindingContext = bindingContext;
        }

        protected MvxRecyclerAdapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public IMvxAndroidBindingContext BindingContext { get; }

        public ICommand ItemClick { get; set; }
        public ICommand ItemLongClick { get; set; }
        public virtual int ItemTemplateId { get; set; }

        public virtual IEnumerable ItemsSource
        {
            get => _itemsSource;
            set => SetItemsSource(value);
        }

        protected virtual void SetItemsSource(IEnumerable value)
        {
            if (ReferenceEquals(_itemsSource, value))
                return;
            if (_subscribed != null)
                _subscribed.CollectionChanged -= OnItemsSourceCollectionChanged;
            _itemsSource = value;
            _subscribed = value as INotifyCollectionChanged;
            if (_subscribed != null)
                _subscribed.CollectionChanged += OnItemsSourceCollectionChanged;
            NotifyDataSetChanged();
        }

        /// <summary>
        /// Any change, whatever its action, rebuilds the whole list here; MvvmCross instead
        /// notifies the inserted, removed, moved or replaced ranges for those actions and resets
        /// everything only on Reset.
        /// </summary>
        protected virtual void OnItemsSourceCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
            => MvxMainThreadDispatcher.Current.RequestMainThreadAction(NotifyDataSetChanged);

        public override int ItemCount => _itemsSource.Count();

        public virtual object GetItem(int position) => _itemsSource.ElementAt(position);

        /// <summary>
        /// Every position gets the same view type, ItemTemplateId, and InflateViewForHolder
        /// inflates that number as the layout; MvvmCross asks an item template selector for each
        /// item's view type and for the layout behind it.
        /// </summary>
        public override int GetItemViewType(int position) => ItemTemplateId;

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var itemBindingContext = new MvxAndroidBindingContext(parent.Context, BindingContext?.LayoutInflaterHolder);
            var view = InflateViewForHolder(parent, viewType, itemBindingContext);
            return new MvxRecyclerViewHolder(view, itemBindingContext) { Click = ItemClick, LongClick = ItemLongClick };
        }

        protected virtual View InflateViewForHolder(ViewGroup parent, int viewType, IMvxAndroidBindingContext bindingContext)
            => bindingContext.BindingInflate(viewType, parent, false);

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            if (!(holder is IMvxRecyclerViewHolder bindable))
                return;
            bindable.Click = ItemClick;
            bindable.LongClick = ItemLongClick;
            bindable.DataContext = GetItem(position);
        }

        public override void OnViewRecycled(RecyclerView.ViewHolder holder)
        {
            base.OnViewRecycled(holder);
            (holder as IMvxRecyclerViewHolder)?.OnViewRecycled();
        }

        public override void OnViewAttachedToWindow(Java.Lang.Object holder) => (holder as IMvxRecyclerViewHolder)?.OnAttachedToWindow();
    }

    /// <summary>A holder whose binding context's DataContext is its item; a click (long click) on the item view runs Click (LongClick) with the item.</summary>
    public class MvxRecyclerViewHolder : RecyclerView.ViewHolder, IMvxRecyclerViewHolder
    {
        public MvxRecyclerViewHolder(View itemView, IMvxAndroidBindingContext context) : base(itemView)
        {
            BindingContext = context ?? new MvxAndroidBindingContext(itemView.Context, null);
            itemView.Click += (sender, e) => OnItemViewClick(sender, e);
            itemView.LongClick += (sender, e) => OnItemViewLongClick(sender, e);
        }

        protected MvxRecyclerViewHolder(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public IMvxAndroidBindingContext BindingContext { get; set; }

        IMvxBindingContext IMvxBindingContextOwner.BindingContext
        {
            get => BindingContext;
            set => BindingContext = (IMvxAndroidBindingContext)value;
        }

        public object DataContext
        {
            get => BindingContext.DataContext;
            set => BindingContext.DataContext = value;
        }

        public ICommand Click { get; set; }
        public ICommand LongClick { get; set; }

        protected virtual void OnItemViewClick(object sender, EventArgs e) => Run(Click);

        protected virtual void OnItemViewLongClick(object sender, EventArgs e) => Run(LongClick);

        private void Run(ICommand command)
        {
            var item = DataContext;
            if (command != null && command.CanExecute(item))
                command.Execute(item);
        }

        /// <summary>The holder's views no longer show its item: its bindings let go of it.</summary>
        public virtual void OnViewRecycled() => DataContext = null;

        /// <summary>The holder's item view is shown in the list again (after it was made or recycled).</summary>
        public virtual void OnAttachedToWindow() { }
    }
}
