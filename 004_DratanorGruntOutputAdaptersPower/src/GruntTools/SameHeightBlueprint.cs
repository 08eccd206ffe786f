/*
 * Offers the "Same Height" ribbon entry. Its supertip joins two sentences with two
 * PowerPointEnvironment.NewLine values, which leaves a blank line before the CTRL hint.
 */
namespace Dratanor.Grunt.OutputAdapters.PowerPoint.GruntTools
{
    using Library.Meta;
    using Dratanor.PowerPoint.Augmentation;
    using Behavior;
    using Ribbon;

    public sealed class SameHeightBlueprint: IPowerPointCommandHandlerBlueprint, IStatefulCommandHandlerFactory, IRibbonImageProvider, IRibbonScreentipProvider, IRibbonSupertipProvider
    {
        public AbstractIcons Icon => AbstractIcons.SizeSameHeight;

        public string Name => "Same Height";
        public string Screentip => Name;

        public string Supertip =>
            "Make selected objects the same height as reference object. Click any selected object to set as new reference object." + PowerPointEnvironment.NewLine + PowerPointEnvironment.NewLine +
            "Press CTRL to make objects same height as slide.";
        
        public Oak.Core.Behavior.IStatefulCommandHandler CreateHandler(StatefulCommandHandlerFactoryArgs args)
        {
            // Only SizeFlag.Height is passed here. The same-size blueprints OR Width and Height
            // together, and the same-width one passes only Width.
            var command = new SameSizeCommand(SizeFlag.Height);
            return args.Commands.Bake(command);
        }
    }
}
