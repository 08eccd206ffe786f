using System.IO;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Behavior.Commands;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Testing;
using Dratanor.Serialization;
using Microsoft.Extensions.DependencyInjection;

namespace Dratanor.Oak.Core.Commands;

/// <summary>
/// The developer tab's "Dump snapshot (integration tests)": writes the window's project as the
/// snapshot an integration test receives (Testing.Snapshot, with a program state that records
/// nothing more), into a new file beside the project dumps of DumpProjectCommandHandler.
/// </summary>
[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<DumpSnapshotPackageCommand, ICommandContext>), false, "CommandHandlers", null)]
public sealed class DumpSnapshotPackageCommandHandler(
    IProjectPipeline projectPipeline,
    ISerializationService serializationService,
    IIOFactory ioFactory) : ICommandHandler<DumpSnapshotPackageCommand, ICommandContext>
{
    public void Execute(DumpSnapshotPackageCommand command, ICommandContext commandContext)
    {
        var path = DumpProjectCommandHandler.CreateFilePath(Guid.NewGuid().ToString("D") + ".snapshot");
        _ = Directory.CreateDirectory(Directory.GetParent(path)!.FullName);

        var snapshot = new Snapshot(projectPipeline.LastResult.Project, new ProgramStateNode("ProgramState"));
        using (var stream = new FileStream(path, FileMode.CreateNew))
        {
            serializationService.Serialize(ioFactory, stream, snapshot);
        }
    }
}
