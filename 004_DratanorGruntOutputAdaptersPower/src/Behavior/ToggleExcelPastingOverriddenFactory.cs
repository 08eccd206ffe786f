/*
 * Describes the "Paste as Grunt" ribbon toggle. CreateElement declares a normal-size, visible,
 * enabled toggle with its label shown on the right. Create builds an
 * ExcelPastingOverriddenToggleButton bound to an action for a new
 * ToggleExcelPastingOverriddenCommand. Both use the id the provider returns for this factory type
 * at construction.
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
    public sealed class ToggleExcelPastingOverriddenFactory : IRibbonToggleButtonFactory, IIdentifiableElementFactory, IElementFactory<ToggleButtonElement>
    {
        private static readonly AbstractIcons s_icon = AbstractIcons.Excel;
        private static readonly string s_keyTip = "GP";
        private static readonly string s_name = "Paste as Grunt";
        private static readonly string s_screenTip = "Turn Paste as Grunt On/Off";

        /// <summary>
        /// The super tip is two sentences joined by two PowerPointEnvironment.NewLine values, which
        /// leaves an empty line between them in the tip.
        /// </summary>
        private static readonly string s_superTip =
            "Paste as Grunt lets you paste in new Grunts directly from Excel." +
            PowerPointEnvironment.NewLine +
            PowerPointEnvironment.NewLine +
            "Tip: Copy data from Excel and paste with Ctrl + V to insert a new connected Grunt.";

        private readonly IElementIdProvider<IIdentifiableElementFactory> _buttonIdProvider;
        private readonly IConfiguration _configuration;
        private readonly string _id;

        public ToggleExcelPastingOverriddenFactory(IConfiguration configuration,
            IElementIdProvider<IIdentifiableElementFactory> buttonIdProvider)
        {
            _configuration = configuration;
            _buttonIdProvider = buttonIdProvider;
            // CreateID is keyed by this factory's type and called only here, so every element and
            // button this instance makes shares the same id.
            _id = buttonIdProvider.CreateID<ToggleExcelPastingOverriddenFactory>();
        }

        public ToggleButtonElement CreateElement()
        {
            var size = Size.Normal;
            var display = RibbonLabelDisplay.OnRight;
            var showLabel = true;
            var visible = true;
            var enabled = true;
            
            var labelElement = new LabelAttributeElement(s_name, display);

            return ToggleButtonElement.Create(_id, labelElement, size, visible, showLabel, enabled);
        }

        public IRibbonToggleButton Create(IOfficeActionFactory buttonActionFactory)
        {
            // This local holds the office action returned for the command, and the button on the
            // next line is built around it.
            var button = buttonActionFactory.Create<ToggleExcelPastingOverriddenCommand>(new ToggleExcelPastingOverriddenCommand());
            return new ExcelPastingOverriddenToggleButton(_id, s_name, button, s_icon, s_screenTip, s_superTip,
                s_keyTip, _configuration);
        }
    }
}
