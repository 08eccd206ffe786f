/*
 * Clears static graphics for chosen cells of a table object: the handler reads the table's current
 * graphics from the result inspector, asks them to drop the given cell keys, and runs a
 * set-graphics process on that table only when the result differs.
 */
using System;
using System.Collections.Immutable;
using System.Linq;
using Dratanor.Analytics;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Behavior.Processes;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.Oak.Core.Tables;

namespace Dratanor.Oak.Core.Commands;

/// <summary>
/// Removes static graphics (icons and formatting) from a Table Object.
/// </summary>
public sealed class RemoveStaticGraphicsCommand
{
    public RemoveStaticGraphicsCommand(
        PageObjectKey tableObjectKey,
        ImmutableHashSet<CellStructureKey> cellKeys)
    {
        TableObjectKey = tableObjectKey;
        CellKeys = cellKeys;
    }

    public PageObjectKey TableObjectKey { get; }
    public ImmutableHashSet<CellStructureKey> CellKeys { get; }
}

/// <summary>
/// Handler for <see cref="RemoveStaticGraphicsCommand"/>.
/// </summary>
[VisualizeProgress]
[TrackMetric("F4C2A8E6-1D3B-4F7A-9E5C-6B8D0F2A4C71")]
[HasValidLicense]
[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<RemoveStaticGraphicsCommand, ICommandContext>))]
public sealed class RemoveStaticGraphicsCommandHandler :
    ICommandHandler<RemoveStaticGraphicsCommand, ICommandContext>
{
    private readonly IResultInspector _resultInspector;

    public RemoveStaticGraphicsCommandHandler(IResultInspector resultInspector)
    {
        // The inspector is required up front because Execute dereferences it on every call.
        _resultInspector = resultInspector ?? throw new ArgumentNullException(nameof(resultInspector));
    }

    public void Execute(RemoveStaticGraphicsCommand command, ICommandContext ctx)
    {
        var result = _resultInspector.FindPageObjectResult<TableObjectResult>(command.TableObjectKey);
        // A missing table result ends the command with no change and no error.
        if (result == null)
            return;

        TableGraphicsCustomization oldP = result.TableObject.Style.Graphics;
        // Empty graphics have nothing to remove, so no process is run.
        if (oldP.IsEmpty)
            return;

        TableGraphicsCustomization graphics = oldP.RemoveGraphics(command.CellKeys);
        // When none of the given cells carried graphics the customization comes back equal, and
        // the update is skipped.
        if (oldP.Equals(graphics))
            return;

        var setStaticGraphics = new SetTableObjectStaticGraphicsProcess(graphics);
        // The set process is wrapped so it applies to the TableObject with the command's key.
        var changeProcess = new ChangePageObjectProcess<TableObject>(command.TableObjectKey, setStaticGraphics);
        ctx.Run(changeProcess);
    }
}
