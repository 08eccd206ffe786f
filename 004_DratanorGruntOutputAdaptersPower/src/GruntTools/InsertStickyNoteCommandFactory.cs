/*
 * Builds the sticky-note ribbon button in two forms from one shared ID: a ButtonElement
 * description with a small text label, and a live IRibbonButton whose action wraps a new
 * InsertStickyNoteCommand. The ID is fetched once at construction, so both forms and every Create
 * call refer to the same control.
 */
using Dratanor.Grunt.OutputAdapters.PowerPoint.Extensibility;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Ribbon;
using Dratanor.Office.Augmentation.Extensibility;
using Dratanor.Office.Extensibility.Attributes;
using Dratanor.Office.Extensibility.Elements;
using Dratanor.Library.Meta;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.GruntTools
{
    public sealed class InsertStickyNoteCommandFactory : IRibbonButtonFactory, IIdentifiableElementFactory, IElementFactory<ButtonElement>
    {
        private static readonly AbstractIcons s_icon = AbstractIcons.InsertStickyNote24;
        private static readonly string s_keyTip = "IS";
        private static readonly string s_name = "Sticky Note";
        private static readonly string s_screenTip = s_name;

        private static readonly string s_superTip = "Insert sticky notes to add comments directly on slide.";

        private readonly string _id;

        public InsertStickyNoteCommandFactory(IElementIdProvider<IIdentifiableElementFactory> buttonIdProvider)
        {
            // The ID provider is keyed by this factory's type, not by an instance.
            _id = buttonIdProvider.CreateID<InsertStickyNoteCommandFactory>();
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
            // A fresh command is built on each Create call, and it carries no data.
            var command = new InsertStickyNoteCommand();
            var action = buttonActionFactory.Create(command);
            return new SimpleRibbonButton(_id, s_name, action, s_icon, s_screenTip, s_superTip, s_keyTip);
        }
    }
}
