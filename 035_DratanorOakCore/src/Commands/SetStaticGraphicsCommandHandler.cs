/*
 * Applies the given static graphics to the chosen cells of a table in three steps: read the
 * table's current graphics styling from the result inspector, compute the updated styling with
 * SetGraphics, and run a page object change only when it differs. The cell-level update happens
 * here, so the process receives the whole updated styling rather than the command's graphics.
 */
using Dratanor.Analytics;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Behavior.Processes;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.ProjectProcesses;

namespace Dratanor.Oak.Core.Commands
{
    /// <summary>
    /// Handles setting custom static graphics for cells within a <see cref="TableObject"/>.
    /// </summary>
    [VisualizeProgress]
    [TrackMetric("A1C42F78-D825-4B45-ADDD-C6E999F92CC3")]
    [HasValidLicense]
    [AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<SetStaticGraphicsCommand, ICommandContext>), false, "CommandHandlers")]
    public sealed class SetStaticGraphicsCommandHandler : ICommandHandler<SetStaticGraphicsCommand, ICommandContext>
    {
        private readonly IResultInspector _resultInspector;

        public SetStaticGraphicsCommandHandler(IResultInspector resultInspector)
        {
            // A null inspector fails at construction, so Execute can use it without a check.
            _resultInspector = resultInspector ?? throw new ArgumentNullException(nameof(resultInspector));
        }

        public void Execute(SetStaticGraphicsCommand command, ICommandContext ctx)
        {
            TableObjectResult? result = _resultInspector.FindPageObjectResult<TableObjectResult>(command.TableObjectKey);

            // With no result for the key there is no current styling to update, so the command
            // ends quietly without raising an error.
            if (result == null)
            {
                return;
            }

            var graphicsModification = result.TableObject.Style.Graphics;
            var modified = graphicsModification.SetGraphics(command.CellKeys, command.Graphics);

            // A result equal to the current styling means the cells already hold these graphics,
            // so no process is run.
            if (graphicsModification.Equals(modified))
            {
                return;
            }

            SetTableObjectStaticGraphicsProcess process = new(modified);
            ctx.Run(new ChangePageObjectProcess<TableObject>(command.TableObjectKey, process));
        }
    }
}
