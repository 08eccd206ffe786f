/*
 * Builds the large "Identical" ribbon button, the main counterpart of
 * SelectIdenticalCommandFactory. The constructor takes one ID from the provider and both methods
 * reuse it, so the layout element and the working button refer to the same control. CreateElement
 * describes a large button whose label is kept off screen. Create wires the same
 * SelectSimilarShapesCommand with ShapeSelectionTrait.All and adds the key tip "SI".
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
    public sealed class SelectIdenticalMainCommandFactory
        : IRibbonButtonFactory, IIdentifiableElementFactory, IElementFactory<ButtonElement>
    {
        private readonly string _id;

        private static readonly AbstractIcons s_icon = AbstractIcons.Identical;
        private static readonly string s_keyTip = "SI";
        private static readonly string s_name = "Identical";
        private static readonly string s_screenTip = s_name;
        private static readonly string s_superTip = "Select all other objects that have the same shape, fill, outline and size as the reference object.";

        public SelectIdenticalMainCommandFactory(IElementIdProvider<IIdentifiableElementFactory> buttonIdProvider)
        {
            _id = buttonIdProvider.CreateID<SelectIdenticalMainCommandFactory>();
        }

        public ButtonElement CreateElement()
        {
            var size =Size.Large;
            var labelDisplay =RibbonLabelDisplay.OffScreen;
            var labelElement = new LabelAttributeElement(s_name, labelDisplay);
            // The three trailing true values go to ButtonElement.Create by position, so their
            // order has to follow that method's parameter list.
            return ButtonElement.Create(_id, labelElement, size, true, true,
                true);
        }

        public IRibbonButton Create(IOfficeActionFactory buttonActionFactory)
        {
            var action = buttonActionFactory.Create(new SelectSimilarShapesCommand(ShapeSelectionTrait.All));
            return new SimpleRibbonButton(_id, s_name, action, s_icon, s_screenTip, s_superTip, s_keyTip);
        }
    }
}
