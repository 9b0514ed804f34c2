/*
 * An ObservableCollection that applies bulk adds, inserts and removals to the inner Items list
 * directly, then raises a single Reset instead of one event per item. A suppression switch lets
 * callers batch several operations: while it is on, collection events are swallowed and
 * remembered, and turning it off raises one Reset.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.CustomTypes
{
    public class ExtendedObservableCollection<T> : ObservableCollection<T>
    {
        /// <summary>
        /// Set when a collection event was swallowed during suppression, so that ending suppression
        /// knows it must raise a Reset.
        /// </summary>
        private bool _notificationSupressed;
        private bool _supressNotification;

        public ExtendedObservableCollection() : base() { }
        public ExtendedObservableCollection(IEnumerable<T> collection) : base(collection) { }
        public ExtendedObservableCollection(List<T> list) : base(list) { }

        public void AddRange(IEnumerable<T> range)
        {
            foreach (var item in range)
                Items.Add(item);

            // While suppressed, this method raises nothing and does not set the pending flag, so
            // items added only this way produce no Reset when suppression ends.
            if (!this.SupressNotification)
            {
                OnPropertyChanged(new PropertyChangedEventArgs("Count"));
                OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));
                OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            }
        }

        public void InsertRange(IEnumerable<T> range, int startFrom)
        {
            if (startFrom > Items.Count)
            {
                AddRange(range);
                return;
            }

            // Inserting each item at the same index would reverse their order, so the range is
            // reversed first: [a,b] into [x,y] at 1 gives x,b,y and then x,a,b,y.
            range = range.Reverse().ToList();

            foreach (var item in range)
                Items.Insert(startFrom, item);

            // Unlike AddRange, these property events fire even under suppression; only the Reset
            // goes through the suppression check.
            OnPropertyChanged(new PropertyChangedEventArgs("Count"));
            OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        public void Reset(IEnumerable<T> range)
        {
            // Clearing Items raises nothing, so the single Reset from AddRange covers both the
            // clear and the refill.
            Items.Clear();
            AddRange(range);
        }

        public bool SupressNotification
        {
            get { return _supressNotification; }
            set
            {
                _supressNotification = value;
                if (!_supressNotification && _notificationSupressed)
                {
                    OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
                    _notificationSupressed = false;
                }
            }
        }

        public void RemoveRange(IEnumerable<T> range)
        {
            foreach (var item in range)
                Items.Remove(item);

            OnPropertyChanged(new PropertyChangedEventArgs("Count"));
            OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            if (SupressNotification)
            {
                _notificationSupressed = true;
                return;
            }

            base.OnCollectionChanged(e);
        }
    }
}
