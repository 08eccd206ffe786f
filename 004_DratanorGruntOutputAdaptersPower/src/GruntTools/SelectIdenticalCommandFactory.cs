/*
 * Builds the small "Identical" ribbon button in two forms that share one ID, which the constructor
 * takes once from the provider. CreateElement returns the layout element, an unsized action button
 * with a normal label. Create returns the working button, which carries the icon, screen tip and
 * super tip and whose Office action dispatches SelectSimilarShapesCommand with
 * ShapeSelectionTrait.All.
 */
using Dratanor.Grunt.OutputAdapters.PowerPoint.Extensibility;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Ribbon;
using Dratanor.Library.Meta;
using Dratanor.Office.Augmentation.Extensibility;
using Dratanor.Office.Extensibility.Attributes;
using Dratanor.Office.Extensibility.Elements;
using System.Linq;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.GruntTools
{
    public sealed class SelectIdenticalCommandFactory
        : IRibbonButtonFactory, IIdentifiableElementFactory, IElementFactory<UnsizedButtonElement>
    {
        private readonly string _id;

        private static readonly AbstractIcons s_icon = AbstractIcons.Identical;
        private static readonly string s_name = "Identical";
        private static readonly string s_screenTip = s_name;
        private static readonly string s_superTip = "Select all other objects that have the same shape, fill, outline and size as the reference object.";

        public SelectIdenticalCommandFactory(IElementIdProvider<IIdentifiableElementFactory> buttonIdProvider)
        {
            _id = buttonIdProvider.CreateID<SelectIdenticalCommandFactory>();
        }

        public UnsizedButtonElement CreateElement()
        {
            var labelDisplay =RibbonLabelDisplay.Normal;
            var labelElement = new LabelAttributeElement(s_name, labelDisplay);
            return UnsizedButtonElement.CreateAction(_id, labelElement);
        }

        public IRibbonButton Create(IOfficeActionFactory buttonActionFactory)
        {
            var action = buttonActionFactory.Create(new SelectSimilarShapesCommand(ShapeSelectionTrait.All));
            // Passing null as the last argument leaves this button without a key tip, unlike the
            // large variant, which passes "SI" in that place.
            return new SimpleRibbonButton(_id, s_name, action, s_icon, s_screenTip, s_superTip, null);
        }
    }
}
