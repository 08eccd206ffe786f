/*
 * Supplies the horizontal enumeration ribbon entry: a fixed icon and label, plus a factory that
 * builds an EnumerateShapesCommand with NumberingDirection.Horizontal and bakes it through the UI
 * manager's container.
 */
using Dratanor.Grunt.OutputAdapters.PowerPoint.Ribbon;
using Dratanor.Library.Meta;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Behavior;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior
{
    public sealed class InsertNumbersIntoShapesHorizontalBlueprint : IPowerPointCommandHandlerBlueprint, IStatefulCommandHandlerFactory, IRibbonImageProvider
    {
        public AbstractIcons Icon => AbstractIcons.enumerate_lr;

        public string Name => "Enumerate horizontally ";

        public IStatefulCommandHandler CreateHandler(StatefulCommandHandlerFactoryArgs args)
        {
            var uiManager = args.UiManager;
            // Horizontal is the only value that sets this apart from the vertical and by-selection
            // enumeration blueprints. All three use the same command type.
            var command = new EnumerateShapesCommand(args.DocumentWindow, NumberingDirection.Horizontal);
            var handler = uiManager.StatefulCommandHandlerContainer.Bake(command);

            return handler;
        }
    }
}
