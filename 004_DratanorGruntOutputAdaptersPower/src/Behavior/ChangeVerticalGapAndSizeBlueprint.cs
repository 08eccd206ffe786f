/*
 * Supplies the vertical flow ribbon entry: a fixed icon and label, plus a factory that builds a
 * ChangeVerticalGapAndSizeCommand and passes it to the UI manager's container to bake into a
 * handler. It takes the same three inputs as the horizontal variant.
 */
using Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior.Commands;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Ribbon;
using Dratanor.Library.Meta;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Behavior;
using Dratanor.PowerPoint.Augmentation;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior
{
    public class ChangeVerticalGapAndSizeBlueprint : IPowerPointCommandHandlerBlueprint, IStatefulCommandHandlerFactory, IRibbonImageProvider
    {
        #region Public Properties

        public AbstractIcons Icon => AbstractIcons.align_vertical;

        public string Name => "Flow vertically";

        #endregion Public Properties

        #region Public Methods

        public IStatefulCommandHandler CreateHandler(StatefulCommandHandlerFactoryArgs args)
        {
            var uiManager = args.UiManager;
            var documentWindow = args.DocumentWindow;
            var window = uiManager.Window;
            // The constructor receives the UI manager, the document window from args and the UI
            // manager's window. It takes no direction or alignment argument.
            var command = new ChangeVerticalGapAndSizeCommand(uiManager, documentWindow, window);
            var handler = uiManager.StatefulCommandHandlerContainer.Bake(command);

            return handler;
        }

        #endregion Public Methods
    }
}
