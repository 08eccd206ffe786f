/*
 * Builds the next page selection when a gantt process box is picked. The earlier selection for
 * this page object is looked up in the input, or an empty one is created. The private Resolve then
 * chooses by mode. Range extends over whole activity rows, union toggles the process, and every
 * other mode selects this process alone. Range and union fall back to a single-process selection
 * when there is no earlier result, because both depend on it. The returned PageSelection holds
 * only this gantt selection.
 */
using System.Collections.Immutable;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Gantt;
using Dratanor.Oak.Core.Tables;
using Dratanor.Oak.Core.SelectionSystem;

namespace Dratanor.Oak.Core.Processes.Selection;

/// <summary>
/// Creates a <see cref="PageSelection"/> containing the specified gantt process boxes.
/// </summary>
public sealed class GanttProcessSelectionProcess (
  DocumentModel.PageObjectKey PageObjectKey, StructureDimensionKey? RowKey, DocumentModel.GanttProcessKey? ProcessKey,
  SelectionMode Mode)
  : ISelectionProcess
{
  private SelectionSystem.GanttObjectSelection Resolve (GanttObjectSelectionResult? lastResult,
                                                        SelectionSystem.GanttObjectSelection selection)
  {
    // When the row or the process is missing, the earlier selection is returned unchanged. If
    // there was none, that is an empty selection.
    if (RowKey is null)
    {
      return selection;
    }

    if (ProcessKey is null)
    {
      return selection;
    }

    SelectionSystem.GanttObjectSelection resultingSelection;
    switch (Mode)
    {
      case SelectionMode.Range:

        if (lastResult is not null)
        {
          // Range takes its row order from the computed gantt structure in the earlier result.
          resultingSelection = ResolveRange (lastResult, selection, RowKey.Value);
        }
        else
        {
          resultingSelection = SelectionSystem.GanttObjectSelection.Create (selection.PageObjectKey) with
          {
            Processes = [new SelectionSystem.GanttProcessSelection (ProcessKey.Value)]
          };
        }

        break;

      case SelectionMode.Union:

        if (lastResult is not null)
        {
          resultingSelection = ResolveUnion (selection, ProcessKey.Value);
        }
        else
        {
          resultingSelection = SelectionSystem.GanttObjectSelection.Create (selection.PageObjectKey) with
          {
            Processes = [new SelectionSystem.GanttProcessSelection (ProcessKey.Value)]
          };
        }

        break;

      default:

        resultingSelection = SelectionSystem.GanttObjectSelection.Create (selection.PageObjectKey) with
        {
          Processes = [new SelectionSystem.GanttProcessSelection (ProcessKey.Value)]
        };
        break;
    }

    return resultingSelection;
  }

  private static SelectionSystem.GanttObjectSelection ResolveRange (GanttObjectSelectionResult lastResult,
                                                                    SelectionSystem.GanttObjectSelection selection,
                                                                    StructureDimensionKey key)
  {
    // Activities from all swimlanes are flattened in order. Leading activities are then skipped
    // until one is either the clicked row or holds an already selected process. The sequence is
    // reversed and the same skip is applied from the end. Every process of each activity in the
    // remaining span is selected. For example, with rows R1 to R5, a selected process in R2, and a
    // click on R4, all processes of R2, R3 and R4 are selected. The clicked ProcessKey itself is
    // not used here.
    ImmutableArray<SelectionSystem.GanttProcessSelection> newProcesses =
    [..lastResult.GanttObjectResult.GanttObject
                  .Structure.Swimlanes.SelectMany (x => x.Activities)
                  .SkipWhile (x => x.StructureKey != key && !selection.Processes.Any (p => x.Processes.Any (r => r.Key == p.Key)))
                  .Reverse ()
                  .SkipWhile (x => x.StructureKey != key && !selection.Processes.Any (p => x.Processes.Any (r => r.Key == p.Key)))
                  .SelectMany (x => x.Processes.Select (p => new SelectionSystem.GanttProcessSelection (p.Key)))];

    return SelectionSystem.GanttObjectSelection.Create (selection.PageObjectKey) with
    {
      Processes = newProcesses
    };
  }

  private static SelectionSystem.GanttObjectSelection ResolveUnion (SelectionSystem.GanttObjectSelection selection,
                                                                    DocumentModel.GanttProcessKey key)
  {
    SelectionSystem.GanttProcessSelection processSelection = new (key);

    // The toggle depends on GanttProcessSelection equality. A selected process is removed, and an
    // unselected one is added.
    if (selection.Processes.Contains (processSelection))
    {
      return SelectionSystem.GanttObjectSelection.Create (selection.PageObjectKey) with
      {
        Processes = selection.Processes.Remove (processSelection)
      };
    }

    return SelectionSystem.GanttObjectSelection.Create (selection.PageObjectKey) with
    {
      Processes = selection.Processes.Add (processSelection)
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
