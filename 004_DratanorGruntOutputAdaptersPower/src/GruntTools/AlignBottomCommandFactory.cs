/*
 * Supplies the ribbon button that triggers a bottom alignment. CreateElement produces the
 * declarative ButtonElement description, and Create builds the live button by wrapping an
 * AlignCommand with the Bottom anchor into an office action. Both use the same _id, taken once in
 * the constructor, so the description and the live button refer to the same control.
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
    public sealed class AlignBottomCommandFactory : IRibbonButtonFactory, IIdentifiableElementFactory, IElementFactory<ButtonElement>
    {
        static readonly AbstractIcons s_icon = AbstractIcons.BottomAlign;
        static readonly string s_keyTip = "VB";
        static readonly string s_name = "Align Bottom";
        static readonly string s_screenTip = s_name;

        /// <summary>
        /// The super tip describes two modes, aligning to the reference object or to the slide with
        /// CTRL. The mode itself is chosen later by AlignCommandHandler from the modifier key, not
        /// by anything in this factory.
        /// </summary>
        static readonly string s_superTip = "Align objects bottom to reference object. Click any selected object to set as new reference object." +
                                PowerPointEnvironment.NewLine +
                                PowerPointEnvironment.NewLine +
                                "Press CTRL to align objects bottom to slide.";

        readonly string _id;

        public AlignBottomCommandFactory(IElementIdProvider<IIdentifiableElementFactory> buttonIdProvider)
        {
            // The id is requested with this factory type as the type argument, and the same string
            // is reused by both CreateElement and Create.
            _id = buttonIdProvider.CreateID<AlignBottomCommandFactory>();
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
            var action = buttonActionFactory.Create(new AlignCommand(AlignmentAnchor.Bottom));
            return new SimpleRibbonButton(_id, s_name, action, s_icon, s_screenTip, s_superTip, s_keyTip);
        }
    }
}
