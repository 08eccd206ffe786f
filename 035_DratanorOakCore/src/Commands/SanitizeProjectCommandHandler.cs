/*
 * Runs a project-sanitizing process, passing it an int derived from the current clock ticks, so
 * the value differs between calls made at different times.
 */
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.WebApi.Models;

namespace Dratanor.Oak.Core.Commands;

[RequiredLicenseCapability(LicenseCapability.Edit)]
[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<SanitizeProjectCommand, ICommandContext>), false, "CommandHandlers", null)]
public sealed class SanitizeProjectCommandHandler : ICommandHandler<SanitizeProjectCommand, ICommandContext>
{
    public void Execute(SanitizeProjectCommand command, ICommandContext ctx) =>
        ctx.Run(new SanitizeProjectProcess((int)DateTime.Now.Ticks));
}
