/*
 * Builds the horizontal-stack ribbon button in two forms. One is a ButtonElement description with
 * a small text label; the other is a live IRibbonButton whose action carries a StackCommand set to
 * Horizontal.
 */
using Dratanor.Grunt.OutputAdapters.PowerPoint.Extensibility;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Ribbon;
using Dratanor.Office.Augmentation.Extensibility;
using Dratanor.Office.Extensibility.Attributes;
using Dratanor.Office.Extensibility.Elements;
using Dratanor.Library.Meta;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.GruntTools
{
    public sealed class StackHorizontalCommandFactory : IRibbonButtonFactory, IIdentifiableElementFactory, IElementFactory<ButtonElement>
    {
        private static readonly AbstractIcons s_icon = AbstractIcons.StackHorizontal24;
        private static readonly string s_keyTip = "HS";
        private static readonly string s_name = "Stack Horizontal";
        private static readonly string s_screenTip = s_name;

        /// <summary>
        /// The handler anchors on the selection's reference object, which is the object this text
        /// refers to.
        /// </summary>
        private static readonly string s_superTip = "Stack objects horizontally, using reference object as anchor. Click any selected object to set as new reference object.";

        private readonly string _id;

        public StackHorizontalCommandFactory(IElementIdProvider<IIdentifiableElementFactory> buttonIdProvider)
        {
            // The ID is requested once per factory instance and reused by both CreateElement and
            // Create.
            _id = buttonIdProvider.CreateID<StackHorizontalCommandFactory>();
        }

        public ButtonElement CreateElement()
        {
            var size = Size.Normal;
            var display = RibbonLabelDisplay.SmallButtonText;
            var label = new LabelAttributeElement(s_name, display);
            return ButtonElement.Create(_id, label, size, true, true, true);
        }

        public IRibbonButton Create(IOfficeActionFactory buttonActionFactory)
        {
            // Orientation is the only thing that sets this button apart from the vertical one;
            // StackCommandHandler passes it on to choose the stacking axis.
            var command = new StackCommand(Orientation.Horizontal);
            var action = buttonActionFactory.Create(command);
            return new SimpleRibbonButton(_id, s_name, action, s_icon, s_screenTip, s_superTip, s_keyTip);
        }
    }
}
