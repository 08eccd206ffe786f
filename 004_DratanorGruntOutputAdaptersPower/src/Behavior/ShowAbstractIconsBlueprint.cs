/*
 * Offers a "Show icons" ribbon entry with the catch-chart icon. Each CreateHandler call creates a
 * new ShowAbstractIconsCommand, passes it to args.Commands.Bake and returns the handler that call
 * produces.
 */
using Dratanor.Grunt.OutputAdapters.PowerPoint.Ribbon;
using Dratanor.Library.Meta;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.UI.Behavior.Commands;
using Dratanor.Oak.UI.Commands;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior
{
    public sealed class ShowAbstractIconsBlueprint: IPowerPointCommandHandlerBlueprint, IStatefulCommandHandlerFactory, IRibbonImageProvider
    {
        public AbstractIcons Icon => AbstractIcons.CatchChart;

        public string Name => "Show icons";
        public IStatefulCommandHandler CreateHandler(StatefulCommandHandlerFactoryArgs args)
        {
            return args.Commands.Bake(new ShowAbstractIconsCommand());
        }
    }
}
