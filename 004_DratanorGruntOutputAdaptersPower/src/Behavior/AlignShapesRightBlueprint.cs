/*
 * Supplies the ribbon entry for right alignment: a fixed icon and label, plus a factory that
 * builds an AlignShapesExtendedCommand with Alignment.Right. The UI manager's handler container
 * bakes that command into the handler that is returned.
 */
using Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior.Commands;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Ribbon;
using Dratanor.Library.Meta;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Behavior;
using Dratanor.PowerPoint.Augmentation;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior
{
    public class AlignShapesRightBlueprint : IPowerPointCommandHandlerBlueprint, IStatefulCommandHandlerFactory, IRibbonImageProvider
    {
        #region Public Properties

        public AbstractIcons Icon => AbstractIcons.align_right;

        public string Name => "Align Right";

        #endregion Public Properties

        #region Public Methods

        public IStatefulCommandHandler CreateHandler(StatefulCommandHandlerFactoryArgs args)
        {
            var uiManager = args.UiManager;
            var documentWindow = args.DocumentWindow;
            var window = uiManager.Window;
            // The constructor takes the UI manager, the document window from args, the UI
            // manager's window, and then the alignment, in that order.
            var command = new AlignShapesExtendedCommand(uiManager, documentWindow, window, Alignment.Right);
            var handler = uiManager.StatefulCommandHandlerContainer.Bake(command);

            return handler;
        }

        #endregion Public Methods
    }
}
