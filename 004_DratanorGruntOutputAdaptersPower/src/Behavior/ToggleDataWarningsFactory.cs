/*
 * Describes the "Show warnings" ribbon toggle in two forms that share one id taken from the id
 * provider at construction. CreateElement builds the declarative toggle button element. Create
 * builds the runtime toggle button, bound to a ToggleDataWarningsCommand action and the
 * configuration. The static texts supply the label, key tip, screen tip and super tip.
 */
using Dratanor.Grunt.OutputAdapters.PowerPoint.Commands;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Extensibility;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Ribbon;
using Dratanor.Library.Meta;
using Dratanor.Office.Augmentation.Extensibility;
using Dratanor.Office.Extensibility.Attributes;
using Dratanor.Office.Extensibility.Elements;
using Dratanor.Oak.Core.Configuration;
using Dratanor.PowerPoint.Augmentation;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior
{
    public sealed class ToggleDataWarningsFactory : IRibbonToggleButtonFactory, IIdentifiableElementFactory, IElementFactory<ToggleButtonElement>
    {
        private static readonly AbstractIcons s_icon = AbstractIcons.DataWarnings;
        private static readonly string s_keyTip = "DW";
        private static readonly string s_name = "Show warnings";
        private static readonly string s_screenTip = "Turn Data Warnings On/Off";
        private static readonly string s_superTip =
            "Choose whether you want to display warnings and errors overlaid on top of the Grunts in your slides.";

        private readonly IElementIdProvider<IIdentifiableElementFactory> _buttonIdProvider;
        private readonly IConfiguration _configuration;
        private readonly string _id;

        public ToggleDataWarningsFactory(IConfiguration configuration, IElementIdProvider<IIdentifiableElementFactory> buttonIdProvider)
        {
            _configuration = configuration;
            _buttonIdProvider = buttonIdProvider;
            // The id is computed once per factory instance and reused by both CreateElement and
            // Create, so the element and the runtime button carry the same id.
            _id = buttonIdProvider.CreateID<ToggleDataWarningsFactory>();
        }

        public ToggleButtonElement CreateElement()
        {
            var size = Size.Normal;
            var display = RibbonLabelDisplay.OnRight;
            var showLabel = true;
            var visible = true;
            var enabled = true;
            // The element is normal size, visible and enabled, and shows its label to the right.
            var labelElement = new LabelAttributeElement(s_name, display);

            return ToggleButtonElement.Create(_id, labelElement, size, visible, showLabel, enabled);
        }

        public IRibbonToggleButton Create(IOfficeActionFactory buttonActionFactory)
        {
            // The action factory wraps a fresh command each time Create is called.
            var buttonAction = buttonActionFactory.Create<ToggleDataWarningsCommand>(new ToggleDataWarningsCommand());
            return new DataWarningsToggleButton(_id, s_name, buttonAction, s_icon, s_screenTip, s_superTip, s_keyTip,
                _configuration);
        }
    }
}
