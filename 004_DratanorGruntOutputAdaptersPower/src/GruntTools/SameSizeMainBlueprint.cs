/*
 * Offers a "Same Size" ribbon entry with keytip "SS". Its icon, label, supertip and command all
 * match SameSizeBlueprint, but the two classes are kept separately, so the text has to be changed
 * in each.
 */
namespace Dratanor.Grunt.OutputAdapters.PowerPoint.GruntTools
{
    using Library.Meta;
    using Dratanor.PowerPoint.Augmentation;
    using Behavior;
    using Ribbon;

    public sealed class SameSizeMainBlueprint: IPowerPointCommandHandlerBlueprint, IStatefulCommandHandlerFactory, IRibbonImageProvider, IRibbonSupertipProvider, IRibbonScreentipProvider, IRibbonKeytipProvider
    {
        public AbstractIcons Icon => AbstractIcons.SizeSameSize;

        public string Keytip => "SS";
        public string Name => "Same Size";
        public string Screentip => Name;

        public string Supertip =>
            "Make selected objects the same size as reference object. Click any selected object to set as new reference object." + PowerPointEnvironment.NewLine + PowerPointEnvironment.NewLine +
            "Press CTRL to make objects same size as slide.";

        public Oak.Core.Behavior.IStatefulCommandHandler CreateHandler(StatefulCommandHandlerFactoryArgs args)
        {
            // The same combined Width and Height flag value that SameSizeBlueprint uses.
            var command = new SameSizeCommand(SizeFlag.Width | SizeFlag.Height);
            return args.Commands.Bake(command);
        }
    }
}
