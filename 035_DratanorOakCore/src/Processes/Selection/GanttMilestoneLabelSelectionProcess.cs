/*
 * Selects the label of one gantt milestone. Any earlier selection in the input is ignored, and the
 * result holds a new gantt selection whose LabelSelection is this milestone's label.
 */
using Dratanor.Oak.Core.Gantt;
using Dratanor.Oak.Core.SelectionSystem;

namespace Dratanor.Oak.Core.Processes.Selection;

/// <summary>
/// It implements IProcess with the page selection types directly rather than ISelectionProcess.
/// </summary>
public sealed class GanttMilestoneLabelSelectionProcess (DocumentModel.PageObjectKey pageObjectKey, GanttMilestoneKey milestoneKey)
  : IProcess<PageSelectionResult, PageSelection>
{
  public GanttMilestoneKey MilestoneKey { get; } = milestoneKey;
  public DocumentModel.PageObjectKey PageObjectKey { get; } = pageObjectKey;

  public PageSelection Resolve (PageSelectionResult input)
  {
    SelectionSystem.GanttObjectSelection selection = SelectionSystem.GanttObjectSelection.Create (PageObjectKey) with
    {
      LabelSelection = new SelectionSystem.GanttMilestoneLabelSelection (MilestoneKey)
    };

    return PageSelection.Create ([selection]);
  }
}
