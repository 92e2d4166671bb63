/*
 * Pages a fixed injector list into 14-row slices, rebuilding the visible slice on each read and
 * raising change notifications when the page moves.
 */
using Cascade.Model.Testplans;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Cascade.ViewModel
{
    public class InjectorListingObject : ViewModel
    {
        private List<ICrInjector> _list;
        private int _page;
        private int _rowsPerPage = 14;
        private int _totalCount;

        public ObservableCollection<ICrInjector> VisibleList => new ObservableCollection<ICrInjector>(_list.GetRange(StartIndex, (StopIndex  - StartIndex)));

        public int StartIndex => (VisiblePage * _rowsPerPage - _rowsPerPage );
        /// <summary>
        /// With 30 items, page 3 starts at 28; 30 - 42 is negative, so stop is 28 + (30 - 28) = 30.
        /// </summary>
        public int StopIndex => StartIndex + (((TotalCount - (_rowsPerPage * VisiblePage)) < 0) ? TotalCount - (_rowsPerPage * (VisiblePage - 1)) : _rowsPerPage);

        public int VisiblePage
        {
            get => _page < 1 ? 1 : _page;
            set
            {
                if (value < 1) return;
                // Rejects pages past the end: with 30 items, page 4 gives 30 - 42 ≤ 0, so the old
                // page is kept.
                if (TotalCount - (value - 1) * _rowsPerPage <= 0) return;

                _page = value;
                OnPropertyChanged(nameof(VisibleList));
                OnPropertyChanged(nameof(StartIndex));
                OnPropertyChanged(nameof(StopIndex));
                OnPropertyChanged(nameof(VisiblePage));
            }
        }

        public int TotalCount
        {
            get => _totalCount;
            set => _totalCount = value;
        }

        private List<ICrInjector> ItemList
        {
            get => _list;
            set
            {
                _list = value;
                TotalCount = _list.Count();
                // Runs after TotalCount is set because the page check reads it; an empty list
                // fails that check, and the getter still reports page 1.
                VisiblePage = 1;
            }
        }

        public InjectorListingObject(List<ICrInjector> list)
        {
            ItemList = list;
        }
    }
}
