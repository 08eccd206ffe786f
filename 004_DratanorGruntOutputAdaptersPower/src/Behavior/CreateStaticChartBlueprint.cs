/*
 * Offers a ribbon entry labelled "Static chart" with the bar-chart icon. Each CreateHandler call
 * creates a fresh CreateStaticChartObjectCommand, passes it to args.Commands.Bake and returns the
 * handler that call produces.
 */
using Dratanor.Grunt.OutputAdapters.PowerPoint.Ribbon;
using Dratanor.Library.Meta;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Behavior.Commands;
using Dratanor.Oak.Core.Commands;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior
{
    public sealed class CreateStaticChartBlueprint: IPowerPointCommandHandlerBlueprint, IStatefulCommandHandlerFactory, IRibbonImageProvider
    {
        public AbstractIcons Icon => AbstractIcons.CreateBarChart;

        public string Name => "Static chart";
        public IStatefulCommandHandler CreateHandler(StatefulCommandHandlerFactoryArgs args)
        {
            return args.Commands.Bake(new CreateStaticChartObjectCommand());
        }
    }
}
