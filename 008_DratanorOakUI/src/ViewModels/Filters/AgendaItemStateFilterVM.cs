/*
 * Edits the State of an immutable agenda chapter state filter with one enum editor. Each chosen
 * state becomes a new filter through WithState, and UpdateFromFilter copies the State of a given
 * filter back into that editor.
 */
using Dratanor.Oak.Core.Filtering.Filters;
using Dratanor.Oak.Core.Processes.Observers;
using Dratanor.Oak.UI.ViewModels.PropertyEdits;

namespace Dratanor.Oak.UI.ViewModels.Filters
{
    public sealed class AgendaItemStateFilterVM : FilterImmutableBaseVM<AgendaChapterStateFilter>
    {
        public AgendaItemStateFilterVM(AgendaChapterStateFilter filter) : base(filter)
        {
            StateProperty = new EnumPropertyEditVM<AgendaChapterState>(filter.State)
            {
                SetValueCommand = ChangeCommand<AgendaChapterState>((f, v) => f.WithState(v))
            };
        }

        public IPropertyEditVM<AgendaChapterState> StateProperty { get; }

        protected override void UpdateFromFilter(AgendaChapterStateFilter filter)
        {
            StateProperty.UpdateValue(filter.State);
        }
    }
}
