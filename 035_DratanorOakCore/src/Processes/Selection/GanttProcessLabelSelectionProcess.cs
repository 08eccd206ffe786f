/*
 * Selects the label of one gantt process. The input is ignored, and the result is a single new
 * gantt selection whose LabelSelection is this process's label.
 */
using Dratanor.Oak.Core.SelectionSystem;
namespace Dratanor.Oak.Core.Processes.Selection;

public sealed class GanttProcessLabelSelectionProcess (
  DocumentModel.PageObjectKey PageObjectKey, DocumentModel.GanttProcessKey ProcessKey, SelectionMode Mode)
  : IProcess<PageSelectionResult, PageSelection>
{
  public PageSelection Resolve (PageSelectionResult input)
  {
    SelectionSystem.GanttObjectSelection selection = SelectionSystem.GanttObjectSelection.Create (PageObjectKey) with
    {
      LabelSelection = new SelectionSystem.GanttProcessLabelSelection (ProcessKey)
    };

    return PageSelection.Create ([selection]);
  }
}
