using System;
using System.Windows.Input;
using Dratanor.Library.Commands;
using Dratanor.Library.MVVM;
using Dratanor.Oak.Core.Filtering;

namespace Dratanor.Oak.UI.ViewModels.Filters
{
    /// <summary>
    /// Edits an immutable filter by producing a replacement, which SetValueCommand receives; the
    /// owner decides how the change is committed.
    /// </summary>
    public abstract class FilterImmutableBaseVM<TFilter> : ViewModelBase, IPropertyEditVM<IFilter>
        where TFilter : class, IFilter
    {
        private TFilter _filter;

        protected FilterImmutableBaseVM(TFilter filter)
        {
            _filter = filter ?? throw new ArgumentNullException(nameof(filter));
        }

        public TFilter Filter => _filter;

        public ICommand SetValueCommand { get; set; }

        protected ICommand ChangeCommand<TValue>(Func<TFilter, TValue, TFilter> filterChange)
        {
            return new RelayCommand<TValue>(value => ChangeFilter(f => filterChange(f, value)));
        }

        protected void ChangeFilter(Func<TFilter, TFilter> filterChange)
        {
            _filter = filterChange(_filter);
            SetValueCommand?.Execute(_filter);
        }

        protected abstract void UpdateFromFilter(TFilter filter);

        /// <summary>
        /// The cast throws if the filter is of another type than this editor handles.
        /// </summary>
        public void UpdateValue(IFilter value)
        {
            _filter = (TFilter)value;
            UpdateFromFilter(_filter);
        }
    }
}
