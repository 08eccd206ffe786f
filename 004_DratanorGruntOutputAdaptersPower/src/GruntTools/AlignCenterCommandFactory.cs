/*
 * Supplies the ribbon button for center alignment. CreateElement describes the button under the id
 * obtained in the constructor, and Create builds the live SimpleRibbonButton around an office
 * action wrapping an AlignCommand. Because both share that one id, the declarative element and the
 * runtime button stay linked.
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
    public sealed class AlignCenterCommandFactory : IRibbonButtonFactory, IIdentifiableElementFactory, IElementFactory<ButtonElement>
    {
        static readonly AbstractIcons s_icon = AbstractIcons.CenterAlign;
        static readonly string s_keyTip = "HC";
        static readonly string s_name = "Align Center";
        static readonly string s_screenTip = s_name;

        static readonly string s_superTip = "Align objects vertically through the center of the reference object. Click any selected object to set as new reference object." +
                                PowerPointEnvironment.NewLine +
                                PowerPointEnvironment.NewLine +
                                "Press CTRL to align objects to the center of the slide.";

        readonly string _id;

        public AlignCenterCommandFactory(IElementIdProvider<IIdentifiableElementFactory> buttonIdProvider)
        {
            _id = buttonIdProvider.CreateID<AlignCenterCommandFactory>();
        }

        public ButtonElement CreateElement()
        {
            var size = global::Dratanor.Office.Extensibility.Attributes.Size.Normal;
            var display = RibbonLabelDisplay.Hide;
            var labelAttribute = new LabelAttributeElement(s_name, display);
            return ButtonElement.Create(_id, labelAttribute, size, true, true, true);
        }

        public IRibbonButton Create(IOfficeActionFactory buttonActionFactory)
        {
            // AlignmentAnchor.Center is the only behavioural difference from the bottom factory.
            // AlignCommandHandler decides whether the target is the slide, the clicked reference
            // object, or the combined bounds of the selection.
            var action = buttonActionFactory.Create(new AlignCommand(AlignmentAnchor.Center));
            return new SimpleRibbonButton(_id, s_name, action, s_icon, s_screenTip, s_superTip, s_keyTip);
        }
    }
}
