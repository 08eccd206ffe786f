/*
 * Edits the Number of an immutable first paragraph criteria with an integer editor limited to 0
 * through 1000. Each value becomes a new criteria from WithNumber, and UpdateFromFilter copies
 * Number back into the editor.
 */
using Dratanor.Oak.Core.Filtering.TextFilters;
using Dratanor.Oak.Core.Processes.Observers;
using Dratanor.Oak.UI.ViewModels.PropertyEdits;

namespace Dratanor.Oak.UI.ViewModels.Filters
{
    public sealed class FirstParagraphCriteriaVM : FilterImmutableBaseVM<FirstParagraphCriteria>
    {
        public FirstParagraphCriteriaVM(FirstParagraphCriteria filter) : base(filter)
        {
            // The arrows move by 1 and a large step moves by 5, inside the 0 to 1000 range.
            NumberProperty = new IntegerPropertyEditVM(filter.Number)
            {
                SmallChange = 1,
                LargeChange = 5,
                MinValue = 0,
                MaxValue = 1000,
                SetValueCommand = ChangeCommand<int>((m, v) => m.WithNumber(v))
            };
        }

        public IntegerPropertyEditVM NumberProperty { get; }

        protected override void UpdateFromFilter(FirstParagraphCriteria filter)
        {
            NumberProperty.UpdateValue(filter.Number);
        }
    }
}
