/*
 * Wraps a filter that has nothing to edit, so no editors are built and UpdateFromFilter does
 * nothing.
 */
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.Processes.Observers;

namespace Dratanor.Oak.UI.ViewModels.Filters
{
    public class EmptyFilterVM : FilterImmutableBaseVM<IFilter>
    {
        public EmptyFilterVM(IFilter filter) : base(filter)
        {

        }

        protected override void UpdateFromFilter(IFilter filter)
        {
        }
    }
}
