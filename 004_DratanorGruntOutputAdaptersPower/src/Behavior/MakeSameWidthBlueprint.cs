/*
 * Supplies the same-width ribbon entry: a fixed icon and label, plus a factory that builds a
 * MakeSameSizeExtendedCommand limited to SizeFlag.Width. The UI manager's container bakes that
 * command into the returned handler.
 */
using Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior.Commands;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Ribbon;
using Dratanor.Library.Meta;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Behavior;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior
{
    public class MakeSameWidthBlueprint : IPowerPointCommandHandlerBlueprint, IStatefulCommandHandlerFactory, IRibbonImageProvider
    {
        #region Public Properties

        public AbstractIcons Icon => AbstractIcons.same_width;

        public string Name => "Same width";

        #endregion Public Properties

        #region Public Methods

        public IStatefulCommandHandler CreateHandler(StatefulCommandHandlerFactoryArgs args)
        {
            var uiManager = args.UiManager;
            var documentWindow = args.DocumentWindow;

            // SizeFlag.Width alone is passed. The same command type, given Height or Width |
            // Height, backs the same-height and same-size blueprints.
            var command = new MakeSameSizeExtendedCommand(uiManager, documentWindow, SizeFlag.Width);
            var handler = uiManager.StatefulCommandHandlerContainer.Bake(command);

            return handler;
        }

        #endregion Public Methods
    }
}
