/*
 * Builds the "Select Similar" ribbon menu button, whose label is kept off screen and which has the
 * key tip "ST" but no icon. The constructor takes one ID from the provider, and that ID is shared
 * by CreateElement, which describes the menu button, and by Create, which makes the working
 * button.
 */
using Dratanor.Grunt.OutputAdapters.PowerPoint.Extensibility;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Ribbon;
using Dratanor.Library.Meta;
using Dratanor.Office.Augmentation.Extensibility;
using Dratanor.Office.Extensibility.Attributes;
using Dratanor.Office.Extensibility.Elements;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.GruntTools
{
    public sealed class SelectSameMenuButtonFactory
        : IRibbonButtonFactory, IIdentifiableElementFactory, IElementFactory<MenuButtonElement>
    {
        private readonly string _id;

        private static readonly string s_keyTip = "ST";
        private static readonly string s_name = "Select Similar";
        private static readonly string s_screenTip = s_name;
        private static readonly string s_superTip = "Select all other objects that matches specific aspects of a reference object.";

        public SelectSameMenuButtonFactory(IElementIdProvider<IIdentifiableElementFactory> buttonIdProvider)
        {
            _id = buttonIdProvider.CreateID<SelectSameMenuButtonFactory>();
        }

        public MenuButtonElement CreateElement()
        {
            var labelDisplay =RibbonLabelDisplay.OffScreen;
            var labelElement = new LabelAttributeElement(s_name, labelDisplay);
            // The three true values are passed by position to MenuButtonElement.Create.
            return MenuButtonElement.Create(_id, labelElement, 
                true, true, true);
        }

        public IRibbonButton Create(IOfficeActionFactory buttonActionFactory)
        {
            // Unlike the sibling factories, this action dispatches SameSizeMenuCommand and not a
            // SelectSimilarShapesCommand with a trait.
            var action = buttonActionFactory.Create(new SameSizeMenuCommand());
            return new SimpleRibbonButton(_id, s_name, action, icon: null, screenTip:s_screenTip, superTip:s_superTip, keyTip:s_keyTip);
        }
    }
}
