/*
 * Offers the "Same Size" menu button with keytip "SD". It does not implement IRibbonImageProvider,
 * so it supplies no icon.
 */
namespace Dratanor.Grunt.OutputAdapters.PowerPoint.GruntTools
{
    using Ribbon;
    using Library.Meta;
    using Dratanor.PowerPoint.Augmentation;
    using Behavior;

    public sealed class SameSizeMenuButtonBlueprint: IPowerPointCommandHandlerBlueprint, IStatefulCommandHandlerFactory, IRibbonSupertipProvider, IRibbonScreentipProvider, IRibbonKeytipProvider
    {
        public string Keytip => "SD";

        public string Name => "Same Size";
        public string Screentip => Name;

        public string Supertip =>
            "Make selected objects the same size as reference object. Click any selected object to set as new reference object." + PowerPointEnvironment.NewLine + PowerPointEnvironment.NewLine +
            "Press CTRL to make objects same size as slide.";

        public Oak.Core.Behavior.IStatefulCommandHandler CreateHandler(StatefulCommandHandlerFactoryArgs args)
        {
            // Unlike the other same-size blueprints, this one bakes a SameSizeMenuCommand that
            // takes no SizeFlag argument.
            return args.Commands.Bake(new SameSizeMenuCommand());
        }
    }
}
