/*
 * Supplies the horizontal sort ribbon entry: a fixed icon and label, plus a factory that wraps a
 * SortShapesLeftToRightCommand, built from the document window alone, in a handler baked by the UI
 * manager's container.
 */
using Dratanor.Grunt.OutputAdapters.PowerPoint.Ribbon;
using Dratanor.Library.Meta;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Behavior;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior
{
    public class SortShapesLeftToRightBlueprint : IPowerPointCommandHandlerBlueprint, IStatefulCommandHandlerFactory, IRibbonImageProvider
    {
        public AbstractIcons Icon => AbstractIcons.sort_left_to_right;

        public string Name => "Sort horizontally";

        public IStatefulCommandHandler CreateHandler(StatefulCommandHandlerFactoryArgs args)
        {
            var uiManager = args.UiManager;
            // The UI manager is not passed to the command; it is used only for its handler
            // container.
            var command = new SortShapesLeftToRightCommand(args.DocumentWindow);
            var handler = uiManager.StatefulCommandHandlerContainer.Bake(command);

            return handler;
        }
    }
}
