/*
 * Edits the Mode of an immutable alternating filter with one enum editor. Each chosen mode yields
 * a new filter from WithMode, and UpdateFromFilter writes the mode of a given filter back into the
 * editor.
 */
using Dratanor.Oak.Core.Filtering.Filters;
using Dratanor.Oak.Core.Processes.Observers;
using Dratanor.Oak.UI.ViewModels.PropertyEdits;

namespace Dratanor.Oak.UI.ViewModels.Filters
{
    public class AlternatingFilterVM : FilterImmutableBaseVM<AlternatingFilter>
    {
        public AlternatingFilterVM(AlternatingFilter filter) : base(filter)
        {
            ModeProperty = new EnumPropertyEditVM<Core.AlternationMode>(filter.Mode)
            {
                SetValueCommand = ChangeCommand<Core.AlternationMode>((f, v) => f.WithMode(v))
            };
        }

        public IPropertyEditVM<Core.AlternationMode> ModeProperty { get; }

        protected override void UpdateFromFilter(AlternatingFilter filter)
        {
            ModeProperty.UpdateValue(filter.Mode);
        }
    }
}
