/*
 * Maps a filter to its editor view model by matching on the filter's runtime type, passing each
 * editor only the services it takes. Number and string filters get the view model factory and the
 * value source observer factory, and the string filter also gets the result inspector. The
 * paragraph, modifier, agenda and alternating filters are built from the filter alone.
 */
using System;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.Filtering.Filters;
using Dratanor.Oak.Core.Filtering.TextFilters;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.Observers;
using Dratanor.Oak.UI.ViewModels;
using Dratanor.Oak.UI.ViewModels.Filters;

namespace Dratanor.Oak.UI.Services
{
    /// <summary>
    /// Creates the editor of a filter, chosen by the filter's type; filters without settings get
    /// an empty editor.
    /// </summary>
    public sealed class FilterViewModelFactory : IFilterViewModelFactory
    {
        private readonly IFilterValueSourceObserverFactory _filterValueSourceObserverFactory;
        private readonly IResultInspector _resultInspector;
        private readonly IViewModelFactory _viewModelFactory;

        /// <summary>
        /// Called by IoC
        /// </summary>
        public FilterViewModelFactory(IViewModelFactory viewModelFactory, IFilterValueSourceObserverFactory filterValueSourceObserverFactory, IResultInspector resultInspector)
        {
            _viewModelFactory = viewModelFactory ?? throw new ArgumentNullException(nameof(viewModelFactory));
            _filterValueSourceObserverFactory = filterValueSourceObserverFactory ?? throw new ArgumentNullException(nameof(filterValueSourceObserverFactory));
            _resultInspector = resultInspector ?? throw new ArgumentNullException(nameof(resultInspector));
        }

        public IPropertyEditVM<IFilter> CreateViewModel(IFilter filter, PageObjectKey pageObjectKey, IWindow window, IStatefulCommandHandlerContainer commands)
        {
            // Cases are tested top to bottom, so a filter type that derives from one listed
            // earlier takes that earlier editor.
            switch (filter)
            {
                case NumberValueFilter numberValueFilter:
                    return new NumberValueFilterVM(numberValueFilter, _viewModelFactory, _filterValueSourceObserverFactory, pageObjectKey);

                case StringFilter stringFilter:
                    return new StringFilterVM(stringFilter, pageObjectKey, _viewModelFactory, _filterValueSourceObserverFactory, _resultInspector);

                case FirstParagraphCriteria firstParagraphCriteria:
                    return new FirstParagraphCriteriaVM(firstParagraphCriteria);

                case LastParagraphCriteria lastParagraphCriteria:
                    return new LastParagraphCriteriaVM(lastParagraphCriteria);

                case ModifierFilter modifierFilter:
                    return new ModifierFilterVM(modifierFilter);

                case AgendaChapterStateFilter agendaChapterStateFilter:
                    return new AgendaItemStateFilterVM(agendaChapterStateFilter);

                case AlternatingFilter alternatingFilter:
                    return new AlternatingFilterVM(alternatingFilter);

                // Unlisted types and null both land here, and a null filter is passed to
                // EmptyFilterVM as is, since null matches no type pattern.
                default:
                    return new EmptyFilterVM(filter);
            }
        }
    }
}
