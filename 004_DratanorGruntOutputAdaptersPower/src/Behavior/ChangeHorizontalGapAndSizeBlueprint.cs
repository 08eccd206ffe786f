/*
 * Supplies the horizontal flow ribbon entry: a fixed icon and label, plus a factory that builds a
 * ChangeHorizontalGapAndSizeCommand from the UI manager, the args' document window and the UI
 * manager's window. The UI manager's container bakes that command into the handler.
 */
using Dratanor.Grunt.OutputAdapters.PowerPoint.Ribbon;
using Dratanor.Library.Meta;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Behavior;
using Dratanor.PowerPoint.Augmentation;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior
{
    public class ChangeHorizontalGapAndSizeBlueprint : IPowerPointCommandHandlerBlueprint, IStatefulCommandHandlerFactory, IRibbonImageProvider
    {
        #region Public Properties

        public AbstractIcons Icon => AbstractIcons.align_horizontal;

        public string Name => "Flow horizontally";

        #endregion Public Properties

        #region Public Methods

        public IStatefulCommandHandler CreateHandler(StatefulCommandHandlerFactoryArgs args)
        {
            var uiManager = args.UiManager;
            var documentWindow = args.DocumentWindow;
            var window = uiManager.Window;
            // The type is qualified with Commands. because this file has no using directive for
            // that namespace. The name resolves relative to the enclosing Behavior namespace.
            var command = new Commands.ChangeHorizontalGapAndSizeCommand(uiManager, documentWindow, window);
            var handler = uiManager.StatefulCommandHandlerContainer.Bake(command);

            return handler;
        }

        #endregion Public Methods
    }
}
