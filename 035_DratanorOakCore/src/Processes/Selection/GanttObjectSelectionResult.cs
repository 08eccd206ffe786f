/*
 * Pairs a gantt selection with the computed gantt result it applies to, and exposes both through
 * IPageObjectSelectionResult. The selection processes in this folder find the earlier selection
 * through this type, matching on PageObjectKey.
 */
using Dratanor.Oak.Core.Gantt;

namespace Dratanor.Oak.Core.Processes.Selection;

public class GanttObjectSelectionResult (SelectionSystem.GanttObjectSelection ganttObjectSelection,
                                         GanttObjectResult ganttObjectResult)
  : IPageObjectSelectionResult
{
  public GanttObjectResult GanttObjectResult { get; } = ganttObjectResult;
  public SelectionSystem.GanttObjectSelection GanttObjectSelection { get; } = ganttObjectSelection;

  public bool IsFooterSelected
  {
    get
    {
      // The footer counts as selected only when exactly one activity is selected and it is the
      // global milestone row. If two activities are selected and one of them is that row, the
      // result is false.
      if (GanttObjectSelection.Activities.Length == 1)
      {
        return GanttObjectSelection.Activities.First ().Key == GanttStructure.GlobalMilestoneRowKey;
      }

      return false;
    }
  }

  /// <summary>
  /// The key comes from the computed result's page object, not from the selection.
  /// </summary>
  public DocumentModel.PageObjectKey PageObjectKey => PageObjectResult.PageObject.Key;

  public IPageObjectResult PageObjectResult => GanttObjectResult;

  public SelectionSystem.IPageObjectSelection PageObjectSelection => GanttObjectSelection;

  public PlotSelectionResult? PlotSelectionResult => null;

  /// <summary>
  /// This is a linear scan over the selected activities, comparing keys. IsColumnSelected below
  /// does the same for columns.
  /// </summary>
  public bool IsActivitySelected (Tables.StructureDimensionKey activityKey)
  {
    return GanttObjectSelection.Activities.Any (x => x.Key == activityKey);
  }

  public bool IsColumnSelected (Tables.StructureDimensionKey columnKey)
  {
    return GanttObjectSelection.Columns.Any (x => x.Key == columnKey);
  }
}
