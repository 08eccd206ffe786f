/*
 * Supplies the enumerate-by-selection ribbon entry: a fixed icon and label, plus a factory that
 * builds an EnumerateShapesCommand with NumberingDirection.Selected. The UI manager's container
 * bakes that command into a handler.
 */
using Dratanor.Grunt.OutputAdapters.PowerPoint.Ribbon;
using Dratanor.Library.Meta;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Behavior;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior
{
    public sealed class InsertNumbersIntoShapesSelectedBlueprint : IPowerPointCommandHandlerBlueprint, IStatefulCommandHandlerFactory, IRibbonImageProvider
    {
        public AbstractIcons Icon => AbstractIcons.enumerate_sb;

        public string Name => "Enumerate by selection";

        public IStatefulCommandHandler CreateHandler(StatefulCommandHandlerFactoryArgs args)
        {
            var uiManager = args.UiManager;
            // NumberingDirection.Selected is passed instead of Horizontal or Vertical; the command
            // receives no other input apart from the document window.
            var command = new EnumerateShapesCommand(args.DocumentWindow, NumberingDirection.Selected);
            var handler = uiManager.StatefulCommandHandlerContainer.Bake(command);

            return handler;
        }
    }
}
