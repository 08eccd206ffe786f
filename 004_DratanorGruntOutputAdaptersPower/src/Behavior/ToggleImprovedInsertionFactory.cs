/*
 * Describes the "Visual Insertion" ribbon toggle. CreateElement declares the element, and Create
 * builds an ImprovedInsertionToggleButton bound to an action for a new
 * ToggleImprovedInsertionCommand, both under the id created in the constructor. Unlike the
 * document's other toggle factories, this one rejects null dependencies, declares its element
 * disabled and gives the button no key tip.
 */
using System;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Commands;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Extensibility;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Ribbon;
using Dratanor.Library.Meta;
using Dratanor.Office.Augmentation.Extensibility;
using Dratanor.Office.Extensibility.Attributes;
using Dratanor.Office.Extensibility.Elements;
using Dratanor.Oak.Core.Configuration;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior
{
    public sealed class ToggleImprovedInsertionFactory : IRibbonToggleButtonFactory, IIdentifiableElementFactory, IElementFactory<ToggleButtonElement>
    {
        private static readonly AbstractIcons s_icon = AbstractIcons.GruntPlaceholderReplacement;
        
        private static readonly string s_name = "Visual Insertion";
        private static readonly string s_screenTip = "Turn Visual Insertion On/Off";

        private static readonly string s_superTip =
            "When pasting Grunts, Visual Insertion allows you to choose position and size before inserting - incl. snapping into placeholders.";

        private readonly IElementIdProvider<IIdentifiableElementFactory> _buttonIdProvider;
        private readonly IConfiguration _configuration;
        private readonly string _id;

        public ToggleImprovedInsertionFactory(IConfiguration configuration, IElementIdProvider<IIdentifiableElementFactory> buttonIdProvider)
        {
            // Both dependencies are checked before CreateID is called, so a null provider throws
            // ArgumentNullException instead of failing inside the CreateID call.
            _configuration = configuration ?? throw new ArgumentNullException(nameof(configuration));
            _buttonIdProvider = buttonIdProvider ?? throw new ArgumentNullException(nameof(buttonIdProvider));
            _id = buttonIdProvider.CreateID<ToggleImprovedInsertionFactory>();
        }

        public ToggleButtonElement CreateElement()
        {
            var size = Size.Normal;
            var display = RibbonLabelDisplay.OnRight;
            var showLabel = true;
            var visible = true;
            // The element is declared with enabled false. Its other settings match the other
            // toggles: normal size, visible, and label shown on the right.
            var enabled = false;
            var labelElement = new LabelAttributeElement(s_name, display);

            return ToggleButtonElement.Create(_id, labelElement, size, visible, showLabel, enabled);
        }

        public IRibbonToggleButton Create(IOfficeActionFactory buttonActionFactory)
        {
            var buttonAction = buttonActionFactory.Create<ToggleImprovedInsertionCommand>(new ToggleImprovedInsertionCommand());
            // null takes the key-tip position that the other factories fill with s_keyTip, since
            // this factory defines no key tip.
            return new ImprovedInsertionToggleButton(_id, s_name, buttonAction, s_icon, s_screenTip, s_superTip, null, _configuration);
        }
    }
}
