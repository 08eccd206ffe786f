/*
 * Offers the "Same Size" ribbon entry with the same-size icon and a supertip split into two
 * paragraphs by a doubled PowerPointEnvironment.NewLine. Its screentip simply repeats Name.
 */
namespace Dratanor.Grunt.OutputAdapters.PowerPoint.GruntTools
{
    using Library.Meta;
    using Dratanor.PowerPoint.Augmentation;
    using Behavior;
    using Ribbon;

    public sealed class SameSizeBlueprint: IPowerPointCommandHandlerBlueprint, IStatefulCommandHandlerFactory, IRibbonImageProvider, IRibbonSupertipProvider, IRibbonScreentipProvider
    {
        public AbstractIcons Icon => AbstractIcons.SizeSameSize;
        public string Name => "Same Size";
        public string Screentip => Name;

        public string Supertip =>
            "Make selected objects the same size as reference object. Click any selected object to set as new reference object." + PowerPointEnvironment.NewLine + PowerPointEnvironment.NewLine +
            "Press CTRL to make objects same size as slide.";

        public Oak.Core.Behavior.IStatefulCommandHandler CreateHandler(StatefulCommandHandlerFactoryArgs args)
        {
            // Width and Height are OR-ed into one flag value, so a single SameSizeCommand receives
            // both dimensions at once.
            var command = new SameSizeCommand(SizeFlag.Width | SizeFlag.Height);
            return args.Commands.Bake(command);
        }
    }
}
