/*
 * Groups shared selection state into dynamic and static parts. The dynamic part exposes page
 * object selection both as a single selection and as a multi-selection.
 */
using Dratanor.Oak.Core.Processes.Selection;
using Dratanor.Oak.Core.Selections;

namespace Dratanor.Oak.Core
{
    public interface ISharedDynamicSelectionState
    {
        ISingleSelectionState<IPageObjectSelectionResult> PageObject { get; }
        IMultiSelectionState<IPageObjectSelectionResult> PageObjects { get; }
    }

    public interface ISharedSelectionState
    {
        ISharedDynamicSelectionState Dynamic { get; }
        ISharedStaticSelectionState Static { get; }
    }
}
