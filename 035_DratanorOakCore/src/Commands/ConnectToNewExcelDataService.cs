/*
 * Reconnects a page object to a caller-supplied Excel data service. It builds one process that
 * clones page objects against the new service, using the caller's original service and key map,
 * and another that adds the service to the project. It then runs both together through the command
 * context.
 */
using Dratanor.Data.DataServices;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Cloning;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.PageObjectProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.Oak.Core.Tables;

namespace Dratanor.Oak.Core.Commands;

public sealed record ConnectToNewExcelDataServiceCommand(
    PageObjectKey PageObjectKey,
    ExcelDataService ExcelDataService,
    IDataService Original,
    KeyMap KeyMap);

[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<ConnectToNewExcelDataServiceCommand, ICommandContext>), false,
    "CommandHandlers", null)]
public sealed class ConnectToNewExcelDataServiceCommandHandler(
    IUniqueCloner<IPageObject> pageObjectUniqueCloner,
    IUniqueKeyGenerator<StructureDimensionKey> structureDimensionKeyGenerator)
    : ICommandHandler<ConnectToNewExcelDataServiceCommand, ICommandContext>
{
    public void Execute(ConnectToNewExcelDataServiceCommand command, ICommandContext ctx)
    {
        var cloneProcess = new ClonePageObjectsWithNewDataServiceProcess(command.PageObjectKey, pageObjectUniqueCloner,
            structureDimensionKeyGenerator, command.ExcelDataService, command.Original, command.KeyMap, true);

        var addNewProcess = new AddNewDataServiceProjectProcess(command.ExcelDataService);

        // Both steps go into one composite with the clone first and the add second, so the context
        // receives them in a single Run call instead of two separate ones.
        var composite = CompositeProcess.Create([cloneProcess, addNewProcess]);

        ctx.Run(composite);
    }
}
