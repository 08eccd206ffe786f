/*
 * Finds selectables at a point, inside a rectangle, or in the range tied to a given selectable,
 * and returns the current selection; results that can hold many items are immutable hash sets.
 */
using System.Collections.Immutable;
using System.Windows;

namespace Dratanor.Oak.UI.Gizmos.Common
{
    public interface IMultiSelectionSource
    {
        IMultiSelectable GetSelectable(Point point);
        ImmutableHashSet<IMultiSelectable> GetSelectablesForRange(IMultiSelectable selectable);
        ImmutableHashSet<IMultiSelectable> GetSelectables(Rect rect);
        ImmutableHashSet<IMultiSelectable> GetSelected();

    }
}
