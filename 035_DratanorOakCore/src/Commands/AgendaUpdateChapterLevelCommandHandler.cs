/*
 * Changes the indentation level of one or more agenda chapters. Each command key is converted to a
 * page object key, and a single decrement or increment process is chosen. That process is applied
 * to all of the chapters through one ChangeMultiplePageObjectsProcess, which the command context
 * runs.
 */
using System.Collections.Generic;
using System.Linq;
using Dratanor.Analytics;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.PageObjectProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.WebApi.Models;

namespace Dratanor.Oak.Core.Commands;

[TrackMetric("4E942FC6-5984-4899-AE76-69A06B473098")]
[VisualizeProgress]
[RequiredLicenseCapability(LicenseCapability.Edit)]
[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<AgendaUpdateChapterLevelCommand, ICommandContext>), false, "CommandHandlers")]
public sealed class AgendaUpdateChapterLevelCommandHandler : ICommandHandler<AgendaUpdateChapterLevelCommand, ICommandContext>
{
    public void Execute(AgendaUpdateChapterLevelCommand command, ICommandContext commandContext)
    {
        IEnumerable<PageObjectKey> chapterKeys = command.Keys.Select(x => x.ToPageObjectKey());
        // Only Decrement is tested, so any other operation value falls through to the increment
        // process.
        IProcess<AgendaChapterObject, AgendaChapterObject> process = command.Operation == ChapterLevelOperation.Decrement
            ? new AgendaDecrementIndentationProcess()
            : new AgendaIncrementIndentationProcess();

        ChangeMultiplePageObjectsProcess<AgendaChapterObject> changeProcess = ChangeMultiplePageObjectsProcess.Create(chapterKeys, process);

        commandContext.Run(changeProcess);
    }
}
