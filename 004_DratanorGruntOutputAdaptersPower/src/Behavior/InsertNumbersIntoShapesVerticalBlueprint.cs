/*
 * Supplies the vertical enumeration ribbon entry: a fixed icon and label, plus a factory that
 * builds an EnumerateShapesCommand with NumberingDirection.Vertical. The UI manager's container
 * bakes that command into a handler.
 */
using Dratanor.Grunt.OutputAdapters.PowerPoint.Ribbon;
using Dratanor.Library.Meta;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Behavior;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior
{
    public sealed class InsertNumbersIntoShapesVerticalBlueprint : IPowerPointCommandHandlerBlueprint, IStatefulCommandHandlerFactory, IRibbonImageProvider
    {
        public AbstractIcons Icon => AbstractIcons.enumerate_tb;

        public string Name => "Enumerate vertically";

        public IStatefulCommandHandler CreateHandler(StatefulCommandHandlerFactoryArgs args)
        {
            var uiManager = args.UiManager;
            // This blueprint differs from the horizontal and by-selection enumeration blueprints
            // only in this enum value, along with its icon and label.
            var command = new EnumerateShapesCommand(args.DocumentWindow, NumberingDirection.Vertical);
            var handler = uiManager.StatefulCommandHandlerContainer.Bake(command);

            return handler;
        }
    }
}
