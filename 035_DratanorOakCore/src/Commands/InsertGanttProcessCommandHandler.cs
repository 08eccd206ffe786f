/*
 * Inserts a new process into a Gantt page object for a given activity and then selects it. A key
 * is drawn from the generator first, so the insert, the optional style and date-format steps and
 * the selection all refer to the same process. When the style inspector returns a preview, the
 * insert and whichever of its style and date format are present are bundled into one composite
 * process. Otherwise only the insert is wrapped in the page-object change. The change runs through
 * the context before the selection is pushed, so the selection names a process that has already
 * been inserted.
 */
using System.Collections.Generic;
using Dratanor.Analytics;
using Dratanor.WebApi.Models;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Behavior.Processes;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.PageObjectProcesses;
using Dratanor.Oak.Core.Processes.Selection;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.Oak.Core.Cloning;
using Dratanor.Oak.Core.DocumentModel;

namespace Dratanor.Oak.Core.Commands
{
  [VisualizeProgress]
  [TrackMetric("354c07bc-2185-47c3-976e-1a247b221dc4")]
  [RequiredLicenseCapability(LicenseCapability.Create)]
  [AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<InsertGanttProcessCommand, ICommandContext>), false, "CommandHandlers", null)]
  public sealed class InsertGanttProcessCommandHandler :
    ICommandHandler<InsertGanttProcessCommand, ICommandContext>
  {
    private readonly IGanttStyleInspector _ganttStyleInspector;

    private readonly IUniqueKeyGenerator<GanttProcessKey> _processKeyGenerator;

    private readonly ISelectionPipeline _selectionPipeline;

    public InsertGanttProcessCommandHandler(
      IUniqueKeyGenerator<GanttProcessKey> processKeyGenerator,
      ISelectionPipeline selectionPipeline,
      IGanttStyleInspector ganttStyleInspector)
    {
      _processKeyGenerator = processKeyGenerator;
      _selectionPipeline = selectionPipeline;
      _ganttStyleInspector = ganttStyleInspector;
    }

    public void Execute(InsertGanttProcessCommand command, ICommandContext ctx)
    {
      var key = _processKeyGenerator.GetNext();

      // The preview is taken before the insert runs, from the page object, the activity and the
      // start value, so it reflects the Gantt as it is before the new process exists.
      var previewStyle = _ganttStyleInspector.PreviewProcessStyle(command.PageObjectKey, command.ActivityKey,
        command.Start);

      var insertProcessProcess =
        new InsertGanttProcessProcess(command.ActivityKey, key, command.Start, command.End);

      IProcess<Project, Project> process;

      if (previewStyle != null)
      {
        var processes = new List<IProcess<GanttObject, GanttObject>> { insertProcessProcess };
        // Style and date format are checked separately; a preview with both null still takes this
        // branch and yields a composite holding only the insert.
        if (previewStyle.Style != null)
          processes.Add(new SetGanttProcessStyleProcess(new GanttProcessCustomizationTarget(key), previewStyle.Style));
        if (previewStyle.DateFormat != null)
          processes.Add(new SetGanttDateFormatProcess(previewStyle.DateFormat, new GanttProcessLabelCustomizationTarget(key)));
        // The insert is listed first, ahead of the steps that target its key.
        process = ChangePageObjectProcess.Create<GanttObject>(command.PageObjectKey, CompositeProcess.Create<GanttObject>(processes.ToArray()));
      }
      else
      {
        process = ChangePageObjectProcess.Create<GanttObject>(command.PageObjectKey, insertProcessProcess);
      }

      ctx.Run(process);

      var selectionProcess =
        new GanttProcessSelectionProcess(command.PageObjectKey, command.ActivityKey, key, SelectionMode.Direct);

      // The selection is resolved against the pipeline's last result, and the resolved selection
      // is pushed in its place.
      _selectionPipeline.Push(selectionProcess.Resolve(_selectionPipeline.LastResult));
    }
  }
}
