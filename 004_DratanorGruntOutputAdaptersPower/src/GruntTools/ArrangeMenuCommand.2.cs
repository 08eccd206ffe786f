/*
 * Declares the ribbon controls for changing an object's stacking order: one menu button and four
 * commands that bring an object forward or send it back. Every blueprint gives the ribbon its
 * icon, keytip, name, screentip and supertip. CreateHandler builds the matching command and passes
 * it to args.Commands.Bake, which turns it into the stateful handler the ribbon uses. The four
 * arrange blueprints differ only in their text, their icon and the ZOrderCmd value passed to
 * ArrangeCommand.
 */
using Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Ribbon;
using Dratanor.Library.Commands;
using Dratanor.Library.Meta;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Behavior;
using Dratanor.PowerPoint.Augmentation;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.GruntTools
{
    /// <summary>
    /// Menu button that groups the arrange commands; its keytip "AZ" is the only one here that is
    /// not a pair of letters for a single action.
    /// </summary>
    public sealed class ArrangeMenuButtonBlueprint : IPowerPointCommandHandlerBlueprint, IStatefulCommandHandlerFactory, IRibbonImageProvider, IRibbonSupertipProvider, IRibbonScreentipProvider, IRibbonKeytipProvider
    {
        public AbstractIcons Icon => AbstractIcons.ArrangeMenu;

        public string Keytip => "AZ";

        public string Name => "Arrange";

        /// <summary>
        /// The screentip repeats Name, so renaming a control changes both its label and its tooltip
        /// heading.
        /// </summary>
        public string Screentip => Name;

        public string Supertip => "Arrange the visibility order of objects by bringing them forward or sending them backward.";

        public IStatefulCommandHandler CreateHandler(StatefulCommandHandlerFactoryArgs args)
        {
            // Unlike the other blueprints in this file, this handler wraps ArrangeMenuCommand,
            // which takes no stacking argument.
            return args.Commands.Bake(new ArrangeMenuCommand());
        }
    }

    public sealed class BringForwardBlueprint : IPowerPointCommandHandlerBlueprint, IStatefulCommandHandlerFactory, IRibbonImageProvider, IRibbonSupertipProvider, IRibbonScreentipProvider, IRibbonKeytipProvider
    {
        public AbstractIcons Icon => AbstractIcons.ArrangePushForward;

        public string Keytip => "FR";

        public string Name => "Bring Forward";

        public string Screentip => Name;

        public string Supertip => "Bring the selected object forward one level, so that it's hidden behind fewer objects.";

        public IStatefulCommandHandler CreateHandler(StatefulCommandHandlerFactoryArgs args)
        {
            // BringForward moves the object up by one level only; BringToFront, below, jumps it
            // above every other object.
            ArrangeCommand command = new ArrangeCommand(ZOrderCmd.BringForward);
            // Bake is called on args.Commands, so the handler comes from the command set supplied
            // by the caller rather than from a new one.
            return args.Commands.Bake(command);
        }
    }

    public sealed class BringToFrontBlueprint : IPowerPointCommandHandlerBlueprint, IStatefulCommandHandlerFactory, IRibbonImageProvider, IRibbonSupertipProvider, IRibbonScreentipProvider, IRibbonKeytipProvider
    {
        public AbstractIcons Icon => AbstractIcons.ArrangeBringToFront;

        public string Keytip => "FO";

        public string Name => "Bring to Front";

        public string Screentip => Name;

        public string Supertip => "Bring the selected object in front of all other objects.";

        public IStatefulCommandHandler CreateHandler(StatefulCommandHandlerFactoryArgs args)
        {
            // Same pattern as BringForwardBlueprint; only the ZOrderCmd value differs.
            ArrangeCommand command = new ArrangeCommand(ZOrderCmd.BringToFront);
            return args.Commands.Bake(command);
        }
    }

    public sealed class SendBackwardBlueprint : IPowerPointCommandHandlerBlueprint, IStatefulCommandHandlerFactory, IRibbonImageProvider, IRibbonSupertipProvider, IRibbonScreentipProvider, IRibbonKeytipProvider
    {
        public AbstractIcons Icon => AbstractIcons.ArrangePushBack;

        public string Keytip => "BK";

        public string Name => "Send Backward";

        public string Screentip => Name;

        public string Supertip => "Send the selected object backward one level, so that it's hidden behind more objects.";

        public IStatefulCommandHandler CreateHandler(StatefulCommandHandlerFactoryArgs args)
        {
            // SendBackward is the counterpart of BringForward and moves the object down one level.
            ArrangeCommand command = new ArrangeCommand(ZOrderCmd.SendBackward);
            return args.Commands.Bake(command);
        }
    }

    public sealed class SendToBackBlueprint : IPowerPointCommandHandlerBlueprint, IStatefulCommandHandlerFactory, IRibbonImageProvider, IRibbonSupertipProvider, IRibbonScreentipProvider, IRibbonKeytipProvider
    {
        public AbstractIcons Icon => AbstractIcons.ArrangeSendToBack;

        public string Keytip => "BA";

        public string Name => "Send to Back";

        public string Screentip => Name;

        public string Supertip => "Send the selected object behind all other objects.";

        public IStatefulCommandHandler CreateHandler(StatefulCommandHandlerFactoryArgs args)
        {
            // SendToBack is the counterpart of BringToFront and places the object below all
            // others.
            ArrangeCommand command = new ArrangeCommand(ZOrderCmd.SendToBack);
            return args.Commands.Bake(command);
        }
    }
}
