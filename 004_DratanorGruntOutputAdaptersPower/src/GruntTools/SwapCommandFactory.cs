/*
 * Supplies the Swap button in two forms. CreateElement returns a ButtonElement description, and
 * Create returns a runtime ribbon button whose action wraps a new SwapCommand. Both forms use one
 * ID, obtained from the injected ID provider for this class.
 */
using Dratanor.Grunt.OutputAdapters.PowerPoint.Extensibility;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Ribbon;
using Dratanor.Library.Meta;
using Dratanor.Office.Augmentation.Extensibility;
using Dratanor.Office.Extensibility.Attributes;
using Dratanor.Office.Extensibility.Elements;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.GruntTools
{
    /// <summary>
    /// PowerPoint command button factory that produces <see cref="SwapCommand"/> buttons
    /// </summary>
    public sealed class SwapCommandFactory : IRibbonButtonFactory, IIdentifiableElementFactory, IElementFactory<ButtonElement>
    {
        private static readonly AbstractIcons s_icon = AbstractIcons.ComparisonColumns;

        private static readonly string s_keyTip = "SW";
        private static readonly string s_name = "Swap";
        /// <summary>
        /// The screen tip reuses the button name.
        /// </summary>
        private static readonly string s_screenTip = s_name;
        private static readonly string s_superTip = "Swap the positions of two selected objects, anchored by the object center.";
        private readonly string _id;

        /// <summary>
        /// Creates a new instance of the <see cref="SwapCommandFactory"/> class.
        /// </summary>
        /// <param name="buttonIdProvider">The element id provider</param>
        public SwapCommandFactory(IElementIdProvider<IIdentifiableElementFactory> buttonIdProvider)
        {
            // The ID is computed once per instance and shared by both CreateElement and Create.
            _id = buttonIdProvider.CreateID<SwapCommandFactory>();
        }

        /// <summary>
        /// Create
        /// </summary>
        public ButtonElement CreateElement()
        {
            var size = Size.Normal;
            // The label text is still attached to the element even though it is set not to be
            // displayed.
            var labelDisplay = RibbonLabelDisplay.NoLabel;
            var label = new LabelAttributeElement(s_name, labelDisplay);
            var element = ButtonElement.Create(_id, label, size, true, true, true);
            return element;
        }

        /// <inheritdoc/>
        public IRibbonButton Create(IOfficeActionFactory buttonActionFactory)
        {
            // Each call wraps a fresh SwapCommand in an action made by the given factory.
            var action = buttonActionFactory.Create(new SwapCommand());
            var button = new SimpleRibbonButton(_id, s_name, action, s_icon, s_screenTip, s_superTip, s_keyTip);
            return button;
        }
    }
}
