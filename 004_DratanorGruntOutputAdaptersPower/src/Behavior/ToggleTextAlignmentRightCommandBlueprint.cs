/*
 * Supplies the right text-alignment toggle ribbon entry: a fixed icon and label, plus a factory
 * that builds a ToggleTextAlignmentRightCommand from the UI manager and bakes it through that
 * manager's handler container.
 */
using Dratanor.Grunt.OutputAdapters.PowerPoint.Ribbon;
using Dratanor.Library.Meta;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Behavior.Commands;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior
{
    public sealed class ToggleTextAlignmentRightCommandBlueprint : IPowerPointCommandHandlerBlueprint, IStatefulCommandHandlerFactory, IRibbonImageProvider 
    {
        #region Public Properties

        public AbstractIcons Icon => AbstractIcons.tx_align_right;

        public string Name => "Right";

        #endregion Public Properties

        #region Public Methods

        public IStatefulCommandHandler CreateHandler(StatefulCommandHandlerFactoryArgs args)
        {
            var uiManager = args.UiManager;
            // Each call constructs a new command from the UI manager alone, and the container
            // returns the handler that wraps it.
            var command = new ToggleTextAlignmentRightCommand(uiManager);
            var handler = uiManager.StatefulCommandHandlerContainer.Bake(command);

            return handler;
        }

        #endregion Public Methods
    }
}
