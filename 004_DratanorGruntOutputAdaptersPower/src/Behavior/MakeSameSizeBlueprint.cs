/*
 * Supplies the same-size ribbon entry: a fixed icon and label, plus a factory that builds a
 * MakeSameSizeExtendedCommand for both dimensions and bakes it through the UI manager's container.
 */
using Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior.Commands;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Ribbon;
using Dratanor.Library.Meta;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Behavior;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior
{
    public class MakeSameSizeBlueprint : IPowerPointCommandHandlerBlueprint, IStatefulCommandHandlerFactory, IRibbonImageProvider
    {
        public AbstractIcons Icon => AbstractIcons.align_same_size;

        public string Name => "Same size";

        public IStatefulCommandHandler CreateHandler(StatefulCommandHandlerFactoryArgs args)
        {
            var uiManager = args.UiManager;
            var documentWindow = args.DocumentWindow;            
            // Width and Height are OR-ed into one flag value, so this command receives both flags.
            // The width and height blueprints each pass a single flag.
            var command = new MakeSameSizeExtendedCommand(uiManager, documentWindow, SizeFlag.Width | SizeFlag.Height);
            var handler = uiManager.StatefulCommandHandlerContainer.Bake(command);

            return handler;
        }
    }
}
