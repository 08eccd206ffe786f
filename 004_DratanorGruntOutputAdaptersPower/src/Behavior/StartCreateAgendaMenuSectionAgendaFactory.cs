/*
 * Declares and builds the agenda menu entry that runs a StartCreateAgendaSectionCommand. _id is
 * fixed once in the constructor. CreateElement and Create both use it, so the declared element and
 * the runtime button, which carries the RenewArrow icon, refer to one control.
 */
using Dratanor.Grunt.OutputAdapters.PowerPoint.Extensibility;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Ribbon;
using Dratanor.Library.Meta;
using Dratanor.Office.Augmentation.Extensibility;
using Dratanor.Office.Extensibility.Elements;
using Dratanor.Oak.UI.Commands;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior
{
    public sealed class StartCreateAgendaMenuSectionAgendaFactory
        : IRibbonButtonFactory, IIdentifiableElementFactory, IElementFactory<UnsizedButtonElement>
    {
        public StartCreateAgendaMenuSectionAgendaFactory(IElementIdProvider<IIdentifiableElementFactory> buttonIdProvider)
        {
            _id = buttonIdProvider.CreateID<StartCreateAgendaMenuSectionAgendaFactory>();
        }

        public UnsizedButtonElement CreateElement()
        {
            var labelDisplay = RibbonLabelDisplay.Normal;

            // The label is s_name, the same text given to the runtime button's name in Create.
            var attributeLabel = new LabelAttributeElement(s_name, labelDisplay);

            return UnsizedButtonElement.CreateAction(_id, attributeLabel, true, false, true);
        }

        public IRibbonButton Create(IOfficeActionFactory buttonActionFactory)
        {
            // Each call creates its own section command and converts it to an action through the
            // supplied factory.
            var command = new StartCreateAgendaSectionCommand();
            var action = buttonActionFactory.Create(command);

            return new SimpleRibbonButton(_id, s_name, action, s_icon);
        }

        private const string s_name = "Restart from 1";
        private static readonly AbstractIcons? s_icon = AbstractIcons.RenewArrow;

        private readonly string _id;
    }
}
