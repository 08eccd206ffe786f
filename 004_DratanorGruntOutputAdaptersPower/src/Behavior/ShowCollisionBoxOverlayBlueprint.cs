/*
 * Offers a "Show mask" ribbon entry with the no-entry icon. Each CreateHandler call bakes a new
 * ShowCollisionBoxOverlayCommand through args.Commands. The label on the ribbon differs from the
 * command's name.
 */
using Dratanor.Grunt.OutputAdapters.PowerPoint.Ribbon;
using Dratanor.Library.Meta;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.UI.Behavior.Commands;
using Dratanor.Oak.UI.Commands;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior
{
    public sealed class ShowCollisionBoxOverlayBlueprint: IPowerPointCommandHandlerBlueprint, IStatefulCommandHandlerFactory, IRibbonImageProvider
    {
        public AbstractIcons Icon => AbstractIcons.NoEntry;

        public string Name => "Show mask";
        public IStatefulCommandHandler CreateHandler(StatefulCommandHandlerFactoryArgs args)
        {
            return args.Commands.Bake(new ShowCollisionBoxOverlayCommand());
        }
    }
}
