/*
 * Supplies the same-height ribbon entry: a fixed icon and label, plus a factory that builds a
 * MakeSameSizeExtendedCommand limited to SizeFlag.Height and bakes it through the UI manager's
 * container. The class is internal, unlike its width and size siblings.
 */
using Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior.Commands;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Ribbon;
using Dratanor.Library.Meta;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Behavior;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior
{
    internal class MakeSameHeightBlueprint : IPowerPointCommandHandlerBlueprint, IStatefulCommandHandlerFactory, IRibbonImageProvider
    {
        public AbstractIcons Icon => AbstractIcons.same_height;

        public string Name => "Same height";

        public IStatefulCommandHandler CreateHandler(StatefulCommandHandlerFactoryArgs args)
        {
            var uiManager = args.UiManager;
            var documentWindow = args.DocumentWindow;
            // Only the height flag is passed; the same-size blueprint combines it with Width.
            var command = new MakeSameSizeExtendedCommand(uiManager, documentWindow, SizeFlag.Height);
            var handler = uiManager.StatefulCommandHandlerContainer.Bake(command);

            return handler;
        }
    }
}
