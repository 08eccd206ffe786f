/*
 * Serializes the current project to a new file named by a fresh GUID in the dump folder under
 * TestFiles/Projects at the repository root. The root is the first directory containing .git,
 * found by walking up from the executing assembly's folder, and an exception is thrown if no such
 * directory exists. After writing the file, the handler pushes three "Project dumped"
 * notifications of the error, warning and information types. All three share one pair of actions:
 * dump again, or run CreateRandomTableObjectCommand.
 */
using System.IO;
using System.Reflection;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.NotificationSystem;
using Dratanor.Oak.Core.Processes;
using Dratanor.Serialization;
using Microsoft.Extensions.DependencyInjection;

namespace Dratanor.Oak.Core.Commands;

/// <summary>
/// The command carries no data; its type alone selects the handler.
/// </summary>
public sealed class DumpProjectCommand;

[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<DumpProjectCommand, ICommandContext>), false, "CommandHandlers", null)]
public sealed class DumpProjectCommandHandler(
    IProjectPipeline projectPipeline,
    ISerializationService serializationService,
    IIOFactory ioFactory,
    IAppNotificationSource notificationSource,
    IStatefulCommandHandlerContainer commands) : ICommandHandler<DumpProjectCommand, ICommandContext>
{
    private readonly IProjectPipeline _projectPipeline = projectPipeline;
    private readonly ISerializationService _serializationService = serializationService;
    private readonly IIOFactory _ioFactory = ioFactory;
    private readonly IAppNotificationSource _notificationSource = notificationSource;
    private readonly IStatefulCommandHandlerContainer _commands = commands;

    private static string GetTestDataDirectory()
    {
        var directory = new DirectoryInfo(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location)!);

        // The walk stops at the first ancestor holding a .git directory, or ends with null after
        // the filesystem root has been checked.
        while (directory != null && !Directory.Exists(Path.Combine(directory.FullName, ".git")))
        {
            directory = directory.Parent;
        }

        return directory == null
            ? throw new DirectoryNotFoundException("Could not locate repository root.")
            : Path.Combine(directory.FullName, "TestFiles", "Projects");
    }

    internal static string CreateFilePath(string filetag)
    {
        // The dump segment is joined with literal backslashes rather than Path.Combine; a root of
        // C:\repo gives C:\repo\TestFiles\Projects\dump\<tag>.
        return GetTestDataDirectory() + "\\dump\\" + filetag;
    }

    public void Execute(DumpProjectCommand command, ICommandContext commandContext)
    {
        var path = CreateFilePath(Guid.NewGuid().ToString("D"));

        // The dump folder is created if it does not exist; an existing folder is left as is.
        _ = Directory.CreateDirectory(Directory.GetParent(path)!.FullName);

        // FileMode.CreateNew below would also fail on an existing file, but this check produces a
        // clearer message first.
        if (File.Exists(path))
        {
            throw new InvalidOperationException($"Could not create a migration file because a file already exists on the path '{path}'." +
                "\n\tIf you want to overwrite the migration data, you need to manually delete the file first.");
        }

        var project = _projectPipeline.LastResult.Project!;

        // The using block closes the file once serialization ends, before any notification is
        // pushed.
        using (var stream = new FileStream(path, FileMode.CreateNew))
        {
            _serializationService.Serialize(_ioFactory, stream, project);
        }

        // This single list of actions is attached to all three notifications.
        var commands = FunctionalList.Create<IAppNotificationCommand>(
        [
            AppNotificationCommand.Create(
                "Bake again",
                new DumpProjectCommand()),
            AppNotificationCommand.Create(
                "Go",
                new CreateRandomTableObjectCommand())]);

        // Each notification gets its own final identifier string, so the three are distinguished
        // even though they share a title and actions.
        _notificationSource.Push(new AppNotification(
            "Project dumped",
            AppNotificationType.Error,
            commands,
            "dump-project-notification-error"));

        _notificationSource.Push(new AppNotification(
            "Project dumped",
            AppNotificationType.Warning,
            commands,
            "dump-project-notification-warning"));

        _notificationSource.Push(new AppNotification(
            "Project dumped",
            AppNotificationType.Information,
            commands,
            "dump-project-notification-information"));
    }
}
