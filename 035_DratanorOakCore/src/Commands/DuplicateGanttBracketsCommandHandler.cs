/*
 * Duplicates brackets on one page object, then updates the selection. Execute wraps a
 * DuplicateGanttBracketsProcess, built from the injected cloner, the customization service and the
 * command's brackets, in a change-page-object process and runs it through the context. Afterwards
 * it builds a selection process from the first element of each bracket tuple and pushes its
 * resolved result onto the selection pipeline.
 */
using System.Collections.Immutable;
using System.Linq;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Cloning;
using Dratanor.Oak.Core.Commands;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Duplication;
using Dratanor.Oak.Core.Gantt;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.PageObjectProcesses;
using Dratanor.Oak.Core.Processes.Selection;
using Dratanor.Oak.Core.SelectionSystem;

namespace Dratanor.Oak.Core.Commands;

[VisualizeProgress]
[Analytics.TrackMetric("35EA40D9-291C-4CE6-80BD-CAFF3E64420D")]
[RequiredLicenseCapability(Dratanor.WebApi.Models.LicenseCapability.Duplication)]
[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<DuplicateGanttBracketsCommand, ICommandContext>), false, "CommandHandlers", null)]
public sealed class DuplicateGanttBracketsCommandHandler(
   ISelectionPipeline selectionPipeline,
   IUniqueCloner<GanttBracket> bracketCloner,
   ICustomizationDuplication customizationDuplication
) : ICommandHandler<DuplicateGanttBracketsCommand, ICommandContext>
{
   private readonly IUniqueCloner<GanttBracket> _bracketCloner = bracketCloner;
   private readonly ICustomizationDuplication _customizationDuplication = customizationDuplication;
   private readonly ISelectionPipeline _selectionPipeline = selectionPipeline;

   /// <summary>
   /// ByShade false picks the bracket-level selection process and true picks the shade-level one.
   /// Both receive the same key set, and duplicate keys in the command collapse into one entry
   /// there.
   /// </summary>
   private IProcess<PageSelectionResult, PageSelection> SelectionProcess(DuplicateGanttBracketsCommand command) =>
      !command.ByShade
         ? new SetGanttBracketSelectionProcess(
            command.PageObjectKey,
            command.Brackets.Select(x => x.Item1).ToImmutableHashSet()
         )
         : new SetGanttBracketShadeSelectionProcess(
            command.PageObjectKey,
            command.Brackets.Select(x => x.Item1).ToImmutableHashSet()
         );

   public void Execute(DuplicateGanttBracketsCommand command, ICommandContext commandContext)
   {
      var changeRowObjectProcess = Processes.ProjectProcesses.ChangePageObjectProcess.Create(
         command.PageObjectKey,
         new DuplicateGanttBracketsProcess(_bracketCloner, _customizationDuplication, command.Brackets)
      );

      // The selection is built only after the run. It is resolved against the pipeline's last
      // result, and that outcome is pushed as the newest result.
      commandContext.Run(changeRowObjectProcess);
      var selectionProcess = SelectionProcess(command);
      _selectionPipeline.Push(selectionProcess.Resolve(_selectionPipeline.LastResult));
   }
}
