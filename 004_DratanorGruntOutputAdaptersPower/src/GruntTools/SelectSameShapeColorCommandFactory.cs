/*
 * Builds the "Same Fill" ribbon button, an unsized action button with a visible label and the
 * SameColor icon. The constructor takes one ID from the provider, and CreateElement and Create
 * both use it, so the layout element and the working button match. Its action dispatches
 * SelectSimilarShapesCommand carrying ShapeSelectionTrait.SameColor.
 */
using Dratanor.Grunt.OutputAdapters.PowerPoint.Extensibility;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Ribbon;
using Dratanor.Library.Meta;
using Dratanor.Office.Augmentation.Extensibility;
using Dratanor.Office.Extensibility.Attributes;
using Dratanor.Office.Extensibility.Elements;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.GruntTools
{
    public sealed class SelectSameShapeColorCommandFactory
        : IRibbonButtonFactory, IIdentifiableElementFactory, IElementFactory<UnsizedButtonElement>
    {
        private readonly string _id;

        private static readonly AbstractIcons s_icon = AbstractIcons.SameColor;
        private static readonly string s_name = "Same Fill";
        private static readonly string s_screenTip = s_name;
        private static readonly string s_superTip = "Select all other objects that have the same fill as the reference object.";
        public SelectSameShapeColorCommandFactory(IElementIdProvider<IIdentifiableElementFactory> buttonIdProvider)
        {
            _id = buttonIdProvider.CreateID<SelectSameShapeColorCommandFactory>();
        }

        public UnsizedButtonElement CreateElement()
        {
            var labelDisplay =RibbonLabelDisplay.Normal;
            var labelElement = new LabelAttributeElement(s_name, labelDisplay);
            return UnsizedButtonElement.CreateAction(_id, labelElement);
        }

        public IRibbonButton Create(IOfficeActionFactory buttonActionFactory)
        {
            var action = buttonActionFactory.Create(new SelectSimilarShapesCommand(ShapeSelectionTrait.SameColor));
            // The label reads "Same Fill" while the trait is SameColor, and the handler acts on it
            // only when the selection is a single shape. The last argument is null, so no key tip
            // is set.
            return new SimpleRibbonButton(_id, s_name, action, s_icon, s_screenTip, s_superTip, null);
        }
    }
}
