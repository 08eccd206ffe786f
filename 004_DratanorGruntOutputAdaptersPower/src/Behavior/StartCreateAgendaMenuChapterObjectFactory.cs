/*
 * Declares and builds the agenda menu entry that runs a StartCreateAgendaChapterObjectCommand. The
 * constructor fixes _id. CreateElement declares an unsized action element under that id, and
 * Create binds a simple runtime button, carrying the PlusSign icon, to the same id.
 */
using Dratanor.Grunt.OutputAdapters.PowerPoint.Extensibility;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Ribbon;
using Dratanor.Library.Meta;
using Dratanor.Office.Augmentation.Extensibility;
using Dratanor.Office.Extensibility.Elements;
using Dratanor.Oak.UI.Commands;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior
{
    public sealed class StartCreateAgendaMenuChapterObjectFactory
        : IRibbonButtonFactory, IIdentifiableElementFactory, IElementFactory<UnsizedButtonElement>
    {
        public StartCreateAgendaMenuChapterObjectFactory(IElementIdProvider<IIdentifiableElementFactory> buttonIdProvider)
        {
            _id = buttonIdProvider.CreateID<StartCreateAgendaMenuChapterObjectFactory>();
        }

        public UnsizedButtonElement CreateElement()
        {
            var labelDisplay = RibbonLabelDisplay.Normal;

            var attributeLabel = new LabelAttributeElement(s_name, labelDisplay);

            // The boolean flags match those used by the other agenda factories and are passed as
            // they stand.
            return UnsizedButtonElement.CreateAction(_id, attributeLabel, true, false, true);
        }

        public IRibbonButton Create(IOfficeActionFactory buttonActionFactory)
        {
            // A new command per call, wrapped into the button's action by the caller's factory.
            var command = new StartCreateAgendaChapterObjectCommand();
            var action = buttonActionFactory.Create(command);

            return new SimpleRibbonButton(_id, s_name, action, s_icon);
        }

        private const string s_name = "Insert Chapter";
        private static readonly AbstractIcons? s_icon = AbstractIcons.PlusSign;

        private readonly string _id;
    }
}
