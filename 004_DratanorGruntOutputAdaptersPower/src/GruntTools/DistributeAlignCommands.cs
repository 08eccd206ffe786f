/*
 * Declares six ribbon controls that align selected objects along an edge or centre line: left,
 * center and right, and top, middle and bottom. Each blueprint passes its AlignmentAnchor to
 * AlignCommand and bakes that command into a handler through args.Commands. The blueprints differ
 * only in the anchor, the icon, the keytip and the tooltip text. Keytips start with H for Left,
 * Center and Right, and with V for Top, Middle and Bottom. That keeps each set together when the
 * user types the first letter.
 */
using Dratanor.Grunt.OutputAdapters.PowerPoint.Ribbon;
using Dratanor.Library.Meta;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Behavior;
using Dratanor.PowerPoint.Augmentation;
using System.Collections.Immutable;
using System.Diagnostics.CodeAnalysis;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.GruntTools
{
    /// <summary>
    /// Bottom anchor; its keytip "VB" falls in the V group with Top and Middle.
    /// </summary>
    public sealed class AlignBottomCommandBlueprint : IPowerPointCommandHandlerBlueprint, IStatefulCommandHandlerFactory, IRibbonImageProvider, IRibbonSupertipProvider, IRibbonScreentipProvider, IRibbonKeytipProvider
    {
        public AbstractIcons Icon => AbstractIcons.ArrangeAlignBottom;

        public string Keytip => "VB";

        public string Name => "Align Bottom";

        public string Screentip => Name;

        /// <summary>
        /// The supertip is built with two PowerPointEnvironment.NewLine values, so a blank line
        /// separates the reference-object sentence from the CTRL hint. Because the property has an
        /// expression body, the string is put together again each time it is read.
        /// </summary>
        public string Supertip => $"Align objects bottom to reference object. Click any selected object to set as new reference object.{PowerPointEnvironment.NewLine}{PowerPointEnvironment.NewLine}Press CTRL to align objects bottom to slide.";

        public IStatefulCommandHandler CreateHandler(StatefulCommandHandlerFactoryArgs args)
        {
            // The anchor value is the only thing that makes this command different from the other
            // five align commands.
            AlignCommand command = new AlignCommand(AlignmentAnchor.Bottom);
            return args.Commands.Bake(command);
        }
    }

    /// <summary>
    /// Center anchor; the text says it aligns along a vertical line through the reference object,
    /// which is why its keytip "HC" is in the H group.
    /// </summary>
    public sealed class AlignCenterCommandBlueprint : IPowerPointCommandHandlerBlueprint, IStatefulCommandHandlerFactory, IRibbonImageProvider, IRibbonSupertipProvider, IRibbonScreentipProvider, IRibbonKeytipProvider
    {
        public AbstractIcons Icon => AbstractIcons.ArrangeAlignCenter;

        public string Keytip => "HC";

        public string Name => "Align Center";

        public string Screentip => Name;

        /// <summary>
        /// The tooltip's wording follows the same two-paragraph layout as the other align
        /// supertips, with the CTRL variant targeting the slide centre.
        /// </summary>
        public string Supertip => $"Align objects vertically through the center of the reference object. Click any selected object to set as new reference object.{PowerPointEnvironment.NewLine}{PowerPointEnvironment.NewLine}Press CTRL to align objects to the center of the slide.";

        public IStatefulCommandHandler CreateHandler(StatefulCommandHandlerFactoryArgs args)
        {
            // AlignmentAnchor.Center is the horizontal-position counterpart of
            // AlignmentAnchor.Middle.
            AlignCommand command = new AlignCommand(AlignmentAnchor.Center);
            return args.Commands.Bake(command);
        }
    }

    /// <summary>
    /// Left anchor, keytip "HL" in the H group.
    /// </summary>
    public sealed class AlignLeftCommandBlueprint : IPowerPointCommandHandlerBlueprint, IStatefulCommandHandlerFactory, IRibbonImageProvider, IRibbonSupertipProvider, IRibbonScreentipProvider, IRibbonKeytipProvider
    {
        public AbstractIcons Icon => AbstractIcons.ArrangeAlignLeft;

        public string Keytip => "HL";

        public string Name => "Align Left";

        public string Screentip => Name;

        public string Supertip => $"Align objects left to reference object. Click any selected object to set as new reference object.{PowerPointEnvironment.NewLine}{PowerPointEnvironment.NewLine}Press CTRL to align objects left to slide.";

        public IStatefulCommandHandler CreateHandler(StatefulCommandHandlerFactoryArgs args)
        {
            // Passes AlignmentAnchor.Left.
            AlignCommand command = new AlignCommand(AlignmentAnchor.Left);
            return args.Commands.Bake(command);
        }
    }

    /// <summary>
    /// Middle anchor; the text says it aligns along a horizontal line through the reference object,
    /// which is why its keytip "VM" is in the V group.
    /// </summary>
    public sealed class AlignMiddleCommandBlueprint : IPowerPointCommandHandlerBlueprint, IStatefulCommandHandlerFactory, IRibbonImageProvider, IRibbonSupertipProvider, IRibbonScreentipProvider, IRibbonKeytipProvider
    {
        public AbstractIcons Icon => AbstractIcons.ArrangeAlignMiddle;

        public string Keytip => "VM";

        public string Name => "Align Middle";

        public string Screentip => Name;

        public string Supertip => $"Align objects horizontally through the middle of the reference object. Click any selected object to set as new reference object.{PowerPointEnvironment.NewLine}{PowerPointEnvironment.NewLine}Press CTRL to align objects to the middle of the slide.";

        public IStatefulCommandHandler CreateHandler(StatefulCommandHandlerFactoryArgs args)
        {
            // AlignmentAnchor.Middle is the vertical-position counterpart of
            // AlignmentAnchor.Center.
            AlignCommand command = new AlignCommand(AlignmentAnchor.Middle);
            return args.Commands.Bake(command);
        }
    }

    /// <summary>
    /// Right anchor, keytip "HR" in the H group.
    /// </summary>
    public sealed class AlignRightCommandBlueprint : IPowerPointCommandHandlerBlueprint, IStatefulCommandHandlerFactory, IRibbonImageProvider, IRibbonSupertipProvider, IRibbonScreentipProvider, IRibbonKeytipProvider
    {
        public AbstractIcons Icon => AbstractIcons.ArrangeAlignRight;

        public string Keytip => "HR";

        public string Name => "Align Right";

        public string Screentip => Name;

        public string Supertip => $"Align objects right to reference object. Click any selected object to set as new reference object.{PowerPointEnvironment.NewLine}{PowerPointEnvironment.NewLine}Press CTRL to align objects right to slide.";

        public IStatefulCommandHandler CreateHandler(StatefulCommandHandlerFactoryArgs args)
        {
            // Passes AlignmentAnchor.Right.
            AlignCommand command = new AlignCommand(AlignmentAnchor.Right);
            return args.Commands.Bake(command);
        }
    }

    /// <summary>
    /// Top anchor, keytip "VT" in the V group.
    /// </summary>
    public sealed class AlignTopCommandBlueprint : IPowerPointCommandHandlerBlueprint, IStatefulCommandHandlerFactory, IRibbonImageProvider, IRibbonSupertipProvider, IRibbonScreentipProvider, IRibbonKeytipProvider
    {
        public AbstractIcons Icon => AbstractIcons.ArrangeAlignTop;

        public string Keytip => "VT";

        public string Name => "Align Top";

        public string Screentip => Name;

        public string Supertip => $"Align objects top to reference object. Click any selected object to set as new reference object.{PowerPointEnvironment.NewLine}{PowerPointEnvironment.NewLine}Press CTRL to align objects top to slide.";

        public IStatefulCommandHandler CreateHandler(StatefulCommandHandlerFactoryArgs args)
        {
            // Passes AlignmentAnchor.Top.
            AlignCommand command = new AlignCommand(AlignmentAnchor.Top);
            return args.Commands.Bake(command);
        }
    }
}
