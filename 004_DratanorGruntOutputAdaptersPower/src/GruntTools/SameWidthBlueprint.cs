/*
 * Offers the "Same Width" ribbon entry. Its supertip is built in two paragraphs separated by a
 * doubled PowerPointEnvironment.NewLine, and its screentip repeats Name.
 */
namespace Dratanor.Grunt.OutputAdapters.PowerPoint.GruntTools
{
    using Library.Meta;
    using Dratanor.PowerPoint.Augmentation;
    using Behavior;
    using Ribbon;

    public sealed class SameWidthBlueprint: IPowerPointCommandHandlerBlueprint, IStatefulCommandHandlerFactory, IRibbonImageProvider, IRibbonScreentipProvider, IRibbonSupertipProvider
    {
        public AbstractIcons Icon => AbstractIcons.SizeSameWidth;

        public string Name => "Same Width";
        public string Screentip => Name;

        public string Supertip =>
            "Make selected objects the same width as reference object. Click any selected object to set as new reference object." + PowerPointEnvironment.NewLine + PowerPointEnvironment.NewLine +
            "Press CTRL to make objects same width as slide.";        

        public Oak.Core.Behavior.IStatefulCommandHandler CreateHandler(StatefulCommandHandlerFactoryArgs args)
        {
            // Only SizeFlag.Width is passed here, in contrast to the Height-only and
            // Width-plus-Height variants.
            var command = new SameSizeCommand(SizeFlag.Width);
            return args.Commands.Bake(command);
        }
    }
}
