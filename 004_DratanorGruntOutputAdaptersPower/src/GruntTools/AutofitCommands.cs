/*
 * Declares the ribbon controls for choosing how shapes and text boxes react to growing text: a
 * menu button and three modes (fixed size, grow horizontally, grow vertically). Each mode
 * blueprint passes its AutofitMode to AutofitCommand and bakes that command into a handler through
 * args.Commands. The three mode blueprints do not implement IRibbonKeytipProvider and therefore
 * have no keytip; only the menu button has one ("TF").
 */
using Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Ribbon;
using Dratanor.Library.Meta;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Behavior;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.GruntTools
{
    /// <summary>
    /// Fixed size is the default behaviour that the menu's supertip describes.
    /// </summary>
    public sealed class AutofitFixedCommandBlueprint : IPowerPointCommandHandlerBlueprint, IStatefulCommandHandlerFactory, IRibbonImageProvider, IRibbonScreentipProvider, IRibbonSupertipProvider
    {
        public AbstractIcons Icon => AbstractIcons.AutofitFixedSize;

        public string Name => "Fixed Size";

        public string Screentip => Name;

        public string Supertip => "Set selected shapes and text boxes to remain a fixed size independent of expanding text.";

        public IStatefulCommandHandler CreateHandler(StatefulCommandHandlerFactoryArgs args)
        {
            // AutofitMode.Fixed keeps the shape the same size whatever the length of its text.
            AutofitCommand command = new AutofitCommand(AutofitMode.Fixed);
            return args.Commands.Bake(command);
        }
    }

    public sealed class AutofitGrowHorizontallyCommandBlueprint : IPowerPointCommandHandlerBlueprint, IStatefulCommandHandlerFactory, IRibbonImageProvider, IRibbonScreentipProvider, IRibbonSupertipProvider
    {
        public AbstractIcons Icon => AbstractIcons.AutofitExpandingX;

        public string Name => "Fit to Text Horizontally";

        public string Screentip => Name;

        public string Supertip => "Set selected shapes and text boxes to adapt size horizontally with expanding text.";

        public IStatefulCommandHandler CreateHandler(StatefulCommandHandlerFactoryArgs args)
        {
            // GrowWithTextHorizontal lets the shape widen as its text gets longer; the icon is
            // AutofitExpandingX to match.
            AutofitCommand command = new AutofitCommand(AutofitMode.GrowWithTextHorizontal);
            return args.Commands.Bake(command);
        }
    }

    public sealed class AutofitGrowVerticallyCommandBlueprint : IPowerPointCommandHandlerBlueprint, IStatefulCommandHandlerFactory, IRibbonImageProvider, IRibbonScreentipProvider, IRibbonSupertipProvider
    {
        public AbstractIcons Icon => AbstractIcons.AutofitExpandingY;

        public string Name => "Fit to Text Vertically";

        public string Screentip => Name;

        public string Supertip => "Set selected shapes and text boxes to adapt size vertically with expanding text.";

        public IStatefulCommandHandler CreateHandler(StatefulCommandHandlerFactoryArgs args)
        {
            // GrowWithTextVertical lets the shape get taller as text is added; the icon is
            // AutofitExpandingY to match.
            AutofitCommand command = new AutofitCommand(AutofitMode.GrowWithTextVertical);
            return args.Commands.Bake(command);
        }
    }

    /// <summary>
    /// Menu button that holds the three autofit modes; unlike them, it also provides a keytip.
    /// </summary>
    public sealed class AutofitMenuButtonBlueprint : IPowerPointCommandHandlerBlueprint, IStatefulCommandHandlerFactory, IRibbonImageProvider, IRibbonSupertipProvider, IRibbonScreentipProvider, IRibbonKeytipProvider
    {
        public AbstractIcons Icon => AbstractIcons.AutofitMenu;

        public string Keytip => "TF";

        public string Name => "Fit Shape to Text";

        public string Screentip => Name;

        public string Supertip => "Specify how shapes and text boxes adapt to expanding text - keeping a fixed size (default) or grow with text either horizontally or vertically.";

        public IStatefulCommandHandler CreateHandler(StatefulCommandHandlerFactoryArgs args)
        {
            // The handler wraps AutofitMenuCommand, which takes no mode argument.
            return args.Commands.Bake(new AutofitMenuCommand());
        }
    }
}
