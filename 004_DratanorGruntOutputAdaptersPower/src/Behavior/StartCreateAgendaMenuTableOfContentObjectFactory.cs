/*
 * Declares and builds the agenda menu entry that runs a
 * StartCreateAgendaTableOfContentObjectCommand. The constructor fixes _id from the provider, keyed
 * by this factory type. CreateElement returns an unsized action element under that id. Create
 * returns a simple runtime button with the same id and name and the PlusSign icon.
 */
using Dratanor.Grunt.OutputAdapters.PowerPoint.Extensibility;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Ribbon;
using Dratanor.Library.Meta;
using Dratanor.Office.Augmentation.Extensibility;
using Dratanor.Office.Extensibility.Elements;
using Dratanor.Oak.UI.Commands;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior
{
    public sealed class StartCreateAgendaMenuTableOfContentObjectFactory
        : IRibbonButtonFactory, IIdentifiableElementFactory, IElementFactory<UnsizedButtonElement>
    {
        public StartCreateAgendaMenuTableOfContentObjectFactory(IElementIdProvider<IIdentifiableElementFactory> buttonIdProvider)
        {
            _id = buttonIdProvider.CreateID<StartCreateAgendaMenuTableOfContentObjectFactory>();
        }

        public UnsizedButtonElement CreateElement()
        {
            var labelDisplay = RibbonLabelDisplay.Normal;

            var attributeLabel = new LabelAttributeElement(s_name, labelDisplay);

            // Flags identical to the chapter and section menu entries. The icon is absent here and
            // is supplied in Create.
            return UnsizedButtonElement.CreateAction(_id, attributeLabel, true, false, true);
        }

        public IRibbonButton Create(IOfficeActionFactory buttonActionFactory)
        {
            // A fresh command on every call, so separately built buttons do not share one.
            var command = new StartCreateAgendaTableOfContentObjectCommand();
            var action = buttonActionFactory.Create(command);

            return new SimpleRibbonButton(_id, s_name, action, s_icon);
        }

        private const string s_name = "Insert Table of Contents";
        private static readonly AbstractIcons? s_icon = AbstractIcons.PlusSign;

        private readonly string _id;
    }
}
