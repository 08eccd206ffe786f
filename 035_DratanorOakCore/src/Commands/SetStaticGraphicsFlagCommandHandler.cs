/*
 * Puts a flag graphic, built from the command's flag key, on the chosen cells of a table. The
 * current graphics styling comes from the result inspector, and SetGraphics produces the updated
 * styling. A page object change runs only if that styling differs from the current one, and the
 * process is given the whole updated styling.
 */
using Dratanor.Analytics;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Behavior.Processes;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.ProjectProcesses;

namespace Dratanor.Oak.Core.Commands
{
    /// <summary>
    /// Handles applying flag static graphics to cells within a <see cref="TableObject"/>.
    /// </summary>
    [VisualizeProgress]
    [TrackMetric("D65121E0-6AA4-4F0D-B942-4AD1D68AFA2F")]
    [HasValidLicense]
    [AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<SetStaticGraphicsFlagCommand, ICommandContext>), false, "CommandHandlers")]
    public sealed class SetStaticGraphicsFlagCommandHandler : ICommandHandler<SetStaticGraphicsFlagCommand, ICommandContext>
    {
        private readonly IResultInspector _resultInspector;

        public SetStaticGraphicsFlagCommandHandler(IResultInspector resultInspector)
        {
            // Rejecting a null inspector here lets Execute call it directly.
            _resultInspector = resultInspector ?? throw new ArgumentNullException(nameof(resultInspector));
        }

        public void Execute(SetStaticGraphicsFlagCommand command, ICommandContext ctx)
        {
            TableObjectResult? result = _resultInspector.FindPageObjectResult<TableObjectResult>(command.TableObjectKey);

            // A table with no result in the inspector is skipped silently, with no change and no
            // error.
            if (result == null)
            {
                return;
            }

            var graphicsModification = result.TableObject.Style.Graphics;
            // The flag graphic is built here from the key alone, so the command carries only the
            // key and not a graphics object.
            FlagStaticCellGraphics graphics = new(command.FlagKey);
            var modified = graphicsModification.SetGraphics(command.CellKeys, graphics);

            // Equality means the cells already show this flag, so running a change would do
            // nothing and is skipped.
            if (graphicsModification.Equals(modified))
            {
                return;
            }

            SetTableObjectStaticGraphicsProcess process = new(modified);
            ctx.Run(new ChangePageObjectProcess<TableObject>(command.TableObjectKey, process));
        }
    }
}
