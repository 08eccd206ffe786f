/*
 * Applies a Harvey ball static cell graphic to chosen cells of a table page object. The command
 * carries only the table key, the cell keys and a step count. Its handler looks the table up
 * through IResultInspector and builds a HarveyBallStaticCellGraphics from the step count. It then
 * asks the table's current graphics for a version with those cells set, and runs a change process
 * only when that version differs.
 */
using Dratanor.Analytics;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Behavior.Processes;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.Oak.Core.Tables;
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.Commands;

public sealed class SetStaticGraphicsHarveyBallCommand
{
    public SetStaticGraphicsHarveyBallCommand(PageObjectKey tableObjectKey, ImmutableArray<CellStructureKey> cellKeys, int steps)
    {
        TableObjectKey = tableObjectKey;
        CellKeys = cellKeys;
        Steps = steps;
    }

    public PageObjectKey TableObjectKey { get; }

    public ImmutableArray<CellStructureKey> CellKeys { get; }

    public int Steps { get; }
}

[VisualizeProgress]
[TrackMetric("B8F4C2E5-6A39-4D0B-C7F2-9E3A1B4D8F06")]
[HasValidLicense]
[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<SetStaticGraphicsHarveyBallCommand, ICommandContext>), false, "CommandHandlers", null)]
public sealed class SetStaticGraphicsHarveyBallCommandHandler : ICommandHandler<SetStaticGraphicsHarveyBallCommand, ICommandContext>
{
    private readonly IResultInspector _resultInspector;

    public SetStaticGraphicsHarveyBallCommandHandler(IResultInspector resultInspector)
    {
        // A null inspector fails at construction rather than on the first Execute.
        _resultInspector = resultInspector ?? throw new ArgumentNullException(nameof(resultInspector));
    }

    public void Execute(
        SetStaticGraphicsHarveyBallCommand command,
        ICommandContext ctx)
    {
        var tableResult = _resultInspector.FindPageObjectResult<TableObjectResult>(command.TableObjectKey);

        // When no table result is found for the key, the command ends silently and runs no
        // process.
        if (tableResult is null)
        {
            return;
        }

        var currentGraphics = tableResult.TableObject.Style.Graphics;
        var graphics = new HarveyBallStaticCellGraphics(command.Steps);
        var newGraphics = currentGraphics.SetGraphics(command.CellKeys, graphics);

        // If setting the graphics leaves them equal to the current ones, nothing is run, so a
        // no-op request queues no change process.
        if (currentGraphics.Equals(newGraphics))
        {
            return;
        }
        var process = new SetTableObjectStaticGraphicsProcess(newGraphics);
        ctx.Run(new ChangePageObjectProcess<TableObject>(command.TableObjectKey, process));
    }
}
