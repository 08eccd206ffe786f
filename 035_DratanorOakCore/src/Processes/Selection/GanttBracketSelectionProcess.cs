/*
 * Builds the next page selection when a gantt bracket is picked. The public Resolve finds the
 * earlier selection for the same page object in the input, or starts from an empty one. The
 * private Resolve then either toggles the bracket, in union mode with an earlier result, or
 * replaces the brackets with this one alone. The returned PageSelection holds only this one gantt
 * object selection.
 */
using System.Collections.Immutable;
using Dratanor.Oak.Core.DocumentModel.Keys;
using Dratanor.Oak.Core.SelectionSystem;

namespace Dratanor.Oak.Core.Processes.Selection;

/// <summary>
/// Creates a <see cref="PageSelection"/> containing the specified gantt brackets.
/// </summary>
public sealed class GanttBracketSelectionProcess (
  DocumentModel.PageObjectKey PageObjectKey, GanttBracketKey BracketKey, SelectionMode Mode)
  : ISelectionProcess
{
  private SelectionSystem.GanttObjectSelection Resolve (GanttObjectSelectionResult? lastResult,
                                                        SelectionSystem.GanttObjectSelection selection)
  {
    // Union needs an earlier selection to add to. Without one, the code falls through and selects
    // only this bracket, as in every other mode.
    if (Mode == SelectionMode.Union && lastResult is not null)
    {
      return ResolveUnion (selection);
    }

    SelectionSystem.GanttObjectSelection resultingSelection = SelectionSystem.GanttObjectSelection.Create (
      selection.PageObjectKey) with
    {
      Brackets = [new SelectionSystem.GanttBracketSelection (BracketKey)]
    };

    return resultingSelection;
  }

  private SelectionSystem.GanttObjectSelection ResolveUnion (SelectionSystem.GanttObjectSelection selection)
  {
    ImmutableArray<SelectionSystem.GanttBracketSelection> newBrackets = selection.Brackets;

    //if new bracket don't exist, add it
    if (selection.Brackets.Contains (new SelectionSystem.GanttBracketSelection (BracketKey)))
    {
      // This toggles the bracket. With brackets [A, B], picking B gives [A], and picking C gives
      // [A, B, C].
      newBrackets = selection.Brackets.Remove (selection.Brackets.First (x => x.Key == BracketKey));
    }
    else
    {
      newBrackets = selection.Brackets.Add (new SelectionSystem.GanttBracketSelection (BracketKey));
    }

    // The result starts from a fresh selection and sets only Brackets. Other parts of the earlier
    // gantt selection are not copied into it.
    return SelectionSystem.GanttObjectSelection.Create (selection.PageObjectKey) with
    {
      Brackets = newBrackets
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
