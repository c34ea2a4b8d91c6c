using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace JalbeNix.Extensions
{
    /// <summary>
    /// A BindingList that a bound DataGridView can sort by a column: sorting orders the items by
    /// the column's property (stable, nulls first when ascending) and raises a Reset, so the grid
    /// shows the new order. Items added later are not placed by the sort until it is applied again.
    /// </summary>
    public class SortableBindingList<T> : BindingList<T>
    {
        private bool m_IsSorted;
        private ListSortDirection m_SortDirection = ListSortDirection.Ascending;
        private PropertyDescriptor m_SortProperty;

        public SortableBindingList()
        {
        }

        public SortableBindingList(IList<T> list) : base(list)
        {
        }

        protected override bool SupportsSortingCore => true;

        protected override bool IsSortedCore => m_IsSorted;

        protected override ListSortDirection SortDirectionCore => m_SortDirection;

        protected override PropertyDescriptor SortPropertyCore => m_SortProperty;

        protected override void ApplySortCore(PropertyDescriptor property, ListSortDirection direction)
        {
            if (property == null)
            {
                return;
            }
            IComparer comparer = Comparer.Default;
            int sign = direction == ListSortDirection.Ascending ? 1 : -1;
            List<T> sorted = Items
                .OrderBy(item => property.GetValue(item), new FuncComparer((a, b) => sign * comparer.Compare(a, b)))
                .ToList();

            bool raise = RaiseListChangedEvents;
            RaiseListChangedEvents = false;
            try
            {
                for (int i = 0; i < sorted.Count; i++)
                {
                    Items[i] = sorted[i];
                }
            }
            finally
            {
                RaiseListChangedEvents = raise;
            }
            m_SortProperty = property;
            m_SortDirection = direction;
            m_IsSorted = true;
            OnListChanged(new ListChangedEventArgs(ListChangedType.Reset, -1));
        }

        protected override void RemoveSortCore()
        {
            m_IsSorted = false;
            m_SortProperty = null;
            m_SortDirection = ListSortDirection.Ascending;
        }

        private sealed class FuncComparer : IComparer<object>
        {
            private readonly Func<object, object, int> m_Compare;

            public FuncComparer(Func<object, object, int> compare)
            {
                m_Compare = compare;
            }

            public int Compare(object x, object y) => m_Compare(x, y);
        }
    }
}
