// Stand-in for MvvmCross's bindable SwipeRefreshLayout (DroidX): a pull to refresh runs RefreshCommand.
using System;
using System.Windows.Input;
using Android.Content;
using Android.Runtime;
using Android.Util;

namespace MvvmCross.DroidX
{
    public class MvxSwipeRefreshLayout : AndroidX.SwipeRefreshLayout.Widget.SwipeRefreshLayout
    {
        public MvxSwipeRefreshLayout(Context context) : base(context) { Refresh += OnRefresh; }

        public MvxSwipeRefreshLayout(Context context, IAttributeSet attrs) : base(context, attrs) { Refresh += OnRefresh; }

        protected MvxSwipeRefreshLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { Refresh += OnRefresh; }

        public ICommand RefreshCommand { get; set; }

        private void OnRefresh(object sender, EventArgs e)
        {
            var command = RefreshCommand;
            if (command != null && command.CanExecute(null))
                command.Execute(null);
        }
    }
}
