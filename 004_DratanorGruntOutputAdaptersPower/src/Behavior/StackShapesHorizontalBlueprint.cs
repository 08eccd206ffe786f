/*
 * Registers the horizontal stacking tool for the ribbon, giving its icon and caption and building
 * its command handler on request.
 */
using Dratanor.Library.Meta;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Elements.Primitives;
using Dratanor.PowerPoint.Augmentation;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Ribbon;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior
{
    public sealed class StackShapesHorizontalBlueprint : IPowerPointCommandHandlerBlueprint, IStatefulCommandHandlerFactory, IRibbonImageProvider
    {
        /// <inheritdoc />
        public AbstractIcons Icon
        {
            get { return AbstractIcons.StackShapesHorizontal; }
        }

        public string Name
        {
            get { return "Stack horizontal"; }
        }

        /// <summary>
        /// Builds a StackShapesCommand with Orientation.Horizontal from the UI manager, the
        /// document window and the UI manager's window. It returns whatever the UI manager's
        /// StatefulCommandHandlerContainer.Bake makes of that command.
        /// </summary>
        public IStatefulCommandHandler CreateHandler(StatefulCommandHandlerFactoryArgs args)
        {
            IUIManager uiManager = args.UiManager;
            IDocumentWindow docWindow = args.DocumentWindow;
            Dratanor.Oak.Core.Window window = uiManager.Window;

            var command = new StackShapesCommand(uiManager, docWindow, window, Orientation.Horizontal);
            return uiManager.StatefulCommandHandlerContainer.Bake(command);
        }

    }
}
