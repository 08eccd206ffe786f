/*
 * Puts an icon graphic, built from the command's icon key, on the chosen cells of a table. The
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
    /// Handles applying icon static graphics to cells within a <see cref="TableObject"/>.
    /// </summary>
    [VisualizeProgress]
    [TrackMetric("A7E3B1D4-5F28-4C9A-B6E1-8D2F0A3C7E95")]
    [HasValidLicense]
    [AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<SetStaticGraphicsIconCommand, ICommandContext>), false, "CommandHandlers")]
    public sealed class SetStaticGraphicsIconCommandHandler : ICommandHandler<SetStaticGraphicsIconCommand, ICommandContext>
    {
        private readonly IResultInspector _resultInspector;

        public SetStaticGraphicsIconCommandHandler(IResultInspector resultInspector)
        {
            // Rejecting a null inspector here lets Execute call it directly.
            _resultInspector = resultInspector ?? throw new ArgumentNullException(nameof(resultInspector));
        }

        public void Execute(SetStaticGraphicsIconCommand command, ICommandContext ctx)
        {
            TableObjectResult? result = _resultInspector.FindPageObjectResult<TableObjectResult>(command.TableObjectKey);

            // A table with no result in the inspector is skipped silently, with no change and no
            // error.
            if (result == null)
            {
                return;
            }

            var graphicsModification = result.TableObject.Style.Graphics;
            // The icon graphic is built here from the key alone, so the command carries only the
            // key and not a graphics object.
            IconStaticCellGraphics graphics = new(command.Icon);
            var modified = graphicsModification.SetGraphics(command.CellKeys, graphics);

            // Equality means the cells already show this icon, so running a change would do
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
