/*
 * Registers the swap tool for the ribbon with its icon and caption, and creates its handler on
 * request.
 */
using Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior.Commands;
using Dratanor.Library.Meta;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Behavior;
using Dratanor.PowerPoint.Augmentation;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Ribbon;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior
{
    public class SwapShapesBlueprint : IPowerPointCommandHandlerBlueprint, IStatefulCommandHandlerFactory, IRibbonImageProvider
    {
        public AbstractIcons Icon
        {
            get
            {
                return AbstractIcons.SwapShape;
            }
        }

        public string Name
        {
            get
            {
                return "Swap";
            }
        }

        /// <summary>
        /// Each call builds a new SwapShapesExtendedCommand from the UI manager, the document
        /// window and the UI manager's window. It returns the result of passing that command to
        /// StatefulCommandHandlerContainer.Bake, not the command itself.
        /// </summary>
        public IStatefulCommandHandler CreateHandler(StatefulCommandHandlerFactoryArgs args)
        {
            IUIManager uiManager = args.UiManager;
            IDocumentWindow docWindow = args.DocumentWindow;
            Dratanor.Oak.Core.Window window = uiManager.Window;

            var command = new SwapShapesExtendedCommand(uiManager, docWindow, window);
            return uiManager.StatefulCommandHandlerContainer.Bake(command);
        }
    }
}
