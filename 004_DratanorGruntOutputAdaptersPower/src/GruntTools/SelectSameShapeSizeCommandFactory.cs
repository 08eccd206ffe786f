/*
 * Builds the "Same Size" ribbon button with the SameSize icon and a normal label. The constructor
 * creates its ID once from the provider, and that ID is reused by CreateElement, which returns an
 * unsized action element, and by Create, which returns a SimpleRibbonButton whose Office action
 * dispatches SelectSimilarShapesCommand with ShapeSelectionTrait.SameSize.
 */
using Dratanor.Grunt.OutputAdapters.PowerPoint.Extensibility;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Ribbon;
using Dratanor.Library.Meta;
using Dratanor.Office.Augmentation.Extensibility;
using Dratanor.Office.Extensibility.Attributes;
using Dratanor.Office.Extensibility.Elements;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.GruntTools
{
    public sealed class SelectSameShapeSizeCommandFactory
        : IRibbonButtonFactory, IIdentifiableElementFactory, IElementFactory<UnsizedButtonElement>
    {
        private readonly string _id;

        private static readonly AbstractIcons s_icon = AbstractIcons.SameSize;
        private static readonly string s_name = "Same Size";
        private static readonly string s_screenTip = s_name;
        private static readonly string s_superTip = "Select all other objects that have the same size as the reference object.";

        public SelectSameShapeSizeCommandFactory(IElementIdProvider<IIdentifiableElementFactory> buttonIdProvider)
        {
            _id = buttonIdProvider.CreateID<SelectSameShapeSizeCommandFactory>();
        }

        public UnsizedButtonElement CreateElement()
        {
            var labelDisplay =RibbonLabelDisplay.Normal;
            var labelElement = new LabelAttributeElement(s_name, labelDisplay);
            return UnsizedButtonElement.CreateAction(_id, labelElement);
        }

        public IRibbonButton Create(IOfficeActionFactory buttonActionFactory)
        {
            // Only this trait value sets the button apart from Same Fill, Same Outline and Same
            // Shape, which use the same command type and handler.
            var action = buttonActionFactory.Create(new SelectSimilarShapesCommand(ShapeSelectionTrait.SameSize));
            return new SimpleRibbonButton(_id, s_name, action, s_icon, s_screenTip, s_superTip, null);
        }
    }
}
