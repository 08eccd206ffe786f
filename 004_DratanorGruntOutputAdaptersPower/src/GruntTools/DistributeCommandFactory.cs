/*
 * Builds the two ribbon buttons that spread the selection out, one along the vertical axis and one
 * along the horizontal axis. Each factory answers two calls. CreateElement describes a large
 * button with an icon and a label for the ribbon layout. Create produces the runtime button, whose
 * action runs a DistributeCommand for that factory's orientation. Both calls use the id fetched
 * once in the constructor, so the layout element and the runtime button name the same control.
 */
using Dratanor.Grunt.OutputAdapters.PowerPoint.Extensibility;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Ribbon;
using Dratanor.Library.Meta;
using Dratanor.Office.Augmentation.Extensibility;
using Dratanor.Office.Extensibility.Attributes;
using Dratanor.Office.Extensibility.Elements;
using Dratanor.PowerPoint.Augmentation;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.GruntTools
{
    /// <summary>
    /// Vertical variant. The text, icon and key tip are static and shared by all instances, so the
    /// id is the only per-instance state.
    /// </summary>
    public sealed class DistributeVerticalCommandFactory : IRibbonButtonFactory, IIdentifiableElementFactory, IElementFactory<ButtonElement>
    {
        private static readonly AbstractIcons s_icon = AbstractIcons.OffDistributeVertical;
        private static readonly string s_keyTip = "VD";
        private static readonly string s_name = "Distribute Vertically";
        private static readonly string s_screenTip = s_name;
        private static readonly string s_superTip = $"Distribute objects between topmost and bottommost objects.{PowerPointEnvironment.NewLine}{PowerPointEnvironment.NewLine}Press CTRL to distribute to slide and create vertical symmetry.";

        private readonly string _id;

        public DistributeVerticalCommandFactory(IElementIdProvider<IIdentifiableElementFactory> buttonIdProvider)
        {
            // The id is requested once and kept, so CreateElement and Create hand out the same
            // value for this instance.
            _id = buttonIdProvider.CreateID<DistributeVerticalCommandFactory>();
        }

        public ButtonElement CreateElement()
        {
            const Size size = Size.Large;
            const RibbonLabelDisplay display = RibbonLabelDisplay.IconAndLabel;
            // The label reuses s_name, the same text that Create passes to the runtime button.
            var label = new LabelAttributeElement(s_name, display);
            return ButtonElement.Create(_id, label, size, true, true, true);
        }

        public IRibbonButton Create(IOfficeActionFactory buttonActionFactory)
        {
            // A new command is built on every Create call. Its orientation is what sets the action
            // of this factory apart from the horizontal one.
            var command = new DistributeCommand(Orientation.Vertical);
            var officeAction = buttonActionFactory.Create(command);
            return new SimpleRibbonButton(_id, s_name, officeAction, s_icon, s_screenTip, s_superTip, s_keyTip);
        }
    }

    /// <summary>
    /// Horizontal counterpart of the vertical factory. It differs only in icon, text, key tip and
    /// the orientation given to the command.
    /// </summary>
    public sealed class DistributeHorizontalCommandFactory : IRibbonButtonFactory, IIdentifiableElementFactory, IElementFactory<ButtonElement>
    {
        private static readonly AbstractIcons s_icon = AbstractIcons.OffDistributeHorizontal;
        private static readonly string s_keyTip = "HD";
        private static readonly string s_name = "Distribute Horizontally";
        private static readonly string s_screenTip = s_name;
        private static readonly string s_superTip = $"Distribute objects between leftmost and righmost objects.{PowerPointEnvironment.NewLine}{PowerPointEnvironment.NewLine}Press CTRL to distribute to slide and create horizontal symmetry.";

        private readonly string _id;

        public DistributeHorizontalCommandFactory(IElementIdProvider<IIdentifiableElementFactory> buttonIdProvider)
        {
            // The id is fetched once so that the layout element and the runtime button match.
            _id = buttonIdProvider.CreateID<DistributeHorizontalCommandFactory>();
        }

        public ButtonElement CreateElement()
        {
            const Size size = Size.Large;
            const RibbonLabelDisplay display = RibbonLabelDisplay.IconAndLabel;
            var label = new LabelAttributeElement(s_name, display);
            return ButtonElement.Create(_id, label, size, true, true, true);
        }

        public IRibbonButton Create(IOfficeActionFactory buttonActionFactory)
        {
            // Horizontal orientation selects the width-based layout path inside the distribute
            // command's processing.
            var command = new DistributeCommand(Orientation.Horizontal);
            var officeAction = buttonActionFactory.Create(command);
            return new SimpleRibbonButton(_id, s_name, officeAction, s_icon, s_screenTip, s_superTip, s_keyTip);
        }
    }
}
