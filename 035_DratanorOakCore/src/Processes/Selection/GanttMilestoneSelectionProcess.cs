/*
 * Builds the next page selection when a gantt milestone marker is picked. The public Resolve takes
 * the earlier selection for this page object from the input, or an empty one. The private Resolve
 * either toggles the milestone in union mode, when an earlier result exists, or replaces the
 * milestone list with just this one. The PageSelection that comes out contains only this gantt
 * object selection.
 */
using System.Collections.Immutable;
using Dratanor.Oak.Core.Gantt;
using Dratanor.Oak.Core.SelectionSystem;

namespace Dratanor.Oak.Core.Processes.Selection;

/// <summary>
/// Creates a <see cref="PageSelection"/> containing the specified gantt milestone markers.
/// </summary>
public sealed class GanttMilestoneSelectionProcess (DocumentModel.PageObjectKey pageObjectKey, GanttMilestoneKey ganttMilestoneKey, SelectionMode mode)
  : ISelectionProcess
{
  public GanttMilestoneKey MilestoneKey { get; } = ganttMilestoneKey;
  public SelectionMode Mode { get; } = mode;
  public DocumentModel.PageObjectKey PageObjectKey { get; } = pageObjectKey;

  private SelectionSystem.GanttObjectSelection Resolve (GanttObjectSelectionResult? lastResult,
                                                        SelectionSystem.GanttObjectSelection selection)
  {
    // Without an earlier result, union has nothing to extend, so it behaves like replace.
    if (Mode == SelectionMode.Union && lastResult is not null)
    {
      return ResolveUnion (selection);
    }

    return SelectionSystem.GanttObjectSelection.Create (selection.PageObjectKey) with
    {
      Milestones = [new SelectionSystem.GanttMilestoneSelection (MilestoneKey)]
    };
  }

  private SelectionSystem.GanttObjectSelection ResolveUnion (SelectionSystem.GanttObjectSelection selection)
  {
    // Membership is tested by key, so the removal with First always finds a match. With milestones
    // [M1, M2], picking M2 gives [M1], and picking M3 gives [M1, M2, M3].
    ImmutableArray<SelectionSystem.GanttMilestoneSelection> resultingSelection = selection.Milestones.Select (x => x.Key)
                                                                                          .Contains (MilestoneKey)
                                                                                    ? selection.Milestones.Remove (
                                                                                      selection.Milestones.First (x => x.Key == MilestoneKey))
                                                                                    : selection.Milestones.Add (
                                                                                      new SelectionSystem.GanttMilestoneSelection (MilestoneKey));

    // Only Milestones is carried over onto a fresh selection. Brackets, activities and other parts
    // of the earlier selection are not kept.
    return SelectionSystem.GanttObjectSelection.Create (selection.PageObjectKey) with
    {
      Milestones = resultingSelection
    };
  }

  #region ISelectionProcess Members

  public PageSelection Resolve (PageSelectionResult input)
  {
    // Only the first gantt result with this page object key is used. Selections for other page
    // objects in the input do not reach the returned PageSelection.
    GanttObjectSelectionResult? lastResult = input.PageObjectSelections.OfType<GanttObjectSelectionResult> ()
                                                  .FirstOrDefault (x => x.PageObjectKey == PageObjectKey);
    SelectionSystem.GanttObjectSelection selection = lastResult?.GanttObjectSelection ??
                                                     SelectionSystem.GanttObjectSelection.Create (PageObjectKey);

    selection = Resolve (lastResult, selection);

    return PageSelection.Create ([selection]);
  }

  #endregion
}
