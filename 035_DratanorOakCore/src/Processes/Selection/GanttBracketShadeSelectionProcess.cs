/*
 * Builds the next page selection when a gantt bracket shade is picked. It uses the same flow as
 * bracket selection, but on the BracketShades list. The earlier selection for this page object is
 * looked up in the input, or an empty one is created. Union mode with an earlier result toggles
 * the shade. Every other case replaces the list with this single shade.
 */
using System.Collections.Immutable;
using Dratanor.Oak.Core.DocumentModel.Keys;
using Dratanor.Oak.Core.SelectionSystem;

namespace Dratanor.Oak.Core.Processes.Selection;

/// <summary>
/// Creates a <see cref="PageSelection"/> containing the specified gantt bracket shades.
/// </summary>
public sealed class GanttBracketShadeSelectionProcess (
  DocumentModel.PageObjectKey PageObjectKey, GanttBracketKey BracketKey, SelectionMode Mode)
  : ISelectionProcess
{
  private SelectionSystem.GanttObjectSelection Resolve (GanttObjectSelectionResult? lastResult,
                                                        SelectionSystem.GanttObjectSelection selection)
  {
    // If there is no earlier result for this page object, union acts like a plain replace.
    if (Mode == SelectionMode.Union && lastResult is not null)
    {
      return ResolveUnion (selection);
    }

    return SelectionSystem.GanttObjectSelection.Create (selection.PageObjectKey) with
    {
      BracketShades = [new SelectionSystem.GanttBracketShadeSelection (BracketKey)]
    };
  }

  private SelectionSystem.GanttObjectSelection ResolveUnion (SelectionSystem.GanttObjectSelection selection)
  {
    //if new bracket don't exist, add it
    ImmutableArray<SelectionSystem.GanttBracketShadeSelection> resultingSelection = selection.BracketShades
     .Contains (new SelectionSystem.GanttBracketShadeSelection (BracketKey))
     ? selection.BracketShades.Remove (selection.BracketShades.First (x => x.Key == BracketKey))
     : selection.BracketShades.Add (new SelectionSystem.GanttBracketShadeSelection (BracketKey));

    // Only BracketShades is set on a freshly created selection. Brackets, columns and the rest of
    // the earlier selection are dropped.
    return SelectionSystem.GanttObjectSelection.Create (selection.PageObjectKey) with
    {
      BracketShades = resultingSelection
    };
  }

  #region ISelectionProcess Members

  public PageSelection Resolve (PageSelectionResult input)
  {
    GanttObjectSelectionResult? lastResult = input.PageObjectSelections.OfType<GanttObjectSelectionResult> ()
                                                  .FirstOrDefault (x => x.PageObjectKey == PageObjectKey);
    SelectionSystem.GanttObjectSelection selection = lastResult?.GanttObjectSelection ??
                                                     SelectionSystem.GanttObjectSelection.Create (PageObjectKey);

    selection = Resolve (lastResult, selection);

    return PageSelection.Create ([selection]);
  }

  #endregion
}
