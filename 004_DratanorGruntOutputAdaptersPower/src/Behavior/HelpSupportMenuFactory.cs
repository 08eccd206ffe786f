/*
 * Describes the menu button named by s_name rather than a command button. CreateElement returns a
 * normal-sized MenuButtonElement under the ID fetched in the constructor. Create ignores its
 * action factory and returns a CommandlessRibbonButton carrying the ID, name, icon and a key tip.
 */
using Dratanor.Grunt.OutputAdapters.PowerPoint.Extensibility;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Ribbon;
using Dratanor.Library.Meta;

using Dratanor.Office.Augmentation.Extensibility;

using Dratanor.Office.Extensibility.Attributes;
using Dratanor.Office.Extensibility.Elements;


namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior
{
    public sealed class HelpSupportMenuFactory : IRibbonButtonFactory, IIdentifiableElementFactory, IElementFactory<MenuButtonElement>
    {
        public HelpSupportMenuFactory(IElementIdProvider<IIdentifiableElementFactory> buttonIdProvider)
        {
            _id = buttonIdProvider.CreateID<HelpSupportMenuFactory>();
        }


        /// <inheritdoc />
        public MenuButtonElement CreateElement()
        {
            var labelDisplay = RibbonLabelDisplay.Show;

            var label = new LabelAttributeElement(
                s_name,
                labelDisplay
            );

            // Unlike the button factories, the third flag is true here and the size is passed
            // last.
            return MenuButtonElement.Create(_id, label, false, false, true, Size.Normal);
        }


        /// <inheritdoc />
        public IRibbonButton Create(IOfficeActionFactory buttonActionFactory)
        {
            return new CommandlessRibbonButton(
                _id,
                s_name,
                s_icon,
                s_keyTip
            );
        }


        private readonly string          _id;
        private static readonly AbstractIcons s_icon = AbstractIcons.DebugDocument;
        private static readonly string        s_keyTip = "HO";
        /// <summary>
        /// The name is written with XML character entities and goes unchanged to both the label and
        /// the button.
        /// </summary>
        private static readonly string        s_name = "Help &amp;&amp; Support";
    }
}
