/*
 * Offers a ribbon entry labelled "Random" with the create-table icon. Each CreateHandler call
 * builds a new CreateRandomTableObjectCommand and returns whatever args.Commands.Bake makes of it,
 * so no command instance is reused between handlers.
 */
using Dratanor.Grunt.OutputAdapters.PowerPoint.Ribbon;
using Dratanor.Library.Meta;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Behavior.Commands;
using Dratanor.Oak.Core.Commands;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior
{
    public sealed class CreateNewTableBlueprint: IPowerPointCommandHandlerBlueprint, IStatefulCommandHandlerFactory, IRibbonImageProvider
    {
        public AbstractIcons Icon => AbstractIcons.CreateTable;

        public string Name => "Random";
        public IStatefulCommandHandler CreateHandler(StatefulCommandHandlerFactoryArgs args)
        {
            return args.Commands.Bake(new CreateRandomTableObjectCommand());
        }
    }
}
