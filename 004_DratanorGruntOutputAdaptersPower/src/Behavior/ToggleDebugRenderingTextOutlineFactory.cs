/*
 * Describes a ribbon toggle for the runtime setting DebugRenderingTextOutline, in two forms that
 * share the id created in the constructor. CreateElement builds the declarative element. Create
 * builds a ConfigurationToggleButton whose action runs ToggleRuntimeSettingCommand for that
 * setting.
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
    public sealed class ToggleDebugRenderingTextOutlineFactory : IRibbonToggleButtonFactory, IIdentifiableElementFactory, IElementFactory<ToggleButtonElement>
    {
        private static readonly AbstractIcons s_icon = AbstractIcons.UserTransparencyNormal;
        private static readonly string s_keyTip = "DT";
        private static readonly string s_name = "Show text outline";
        private static readonly string s_screenTip = "Turn text outline On/Off";
        private static readonly string s_superTip = "";

        private readonly IConfiguration _configuration;
        private readonly string _id;

        public ToggleDebugRenderingTextOutlineFactory(
            IConfiguration configuration, 
            IElementIdProvider<IIdentifiableElementFactory> buttonIdProvider)
        {
            _configuration = configuration;
            _id = buttonIdProvider.CreateID<ToggleDebugRenderingTextOutlineFactory>();
        }

        public ToggleButtonElement CreateElement()
        {
            var size = Size.Normal;
            var display = RibbonLabelDisplay.OnRight;
            // The element is visible and enabled at normal size but declared with showLabel false,
            // so s_name is attached as its label without being shown.
            var showLabel = false;
            var visible = true;
            var enabled = true;
            var labelElement = new LabelAttributeElement(s_name, display);
            return ToggleButtonElement.Create(_id, labelElement, size, visible, showLabel, enabled);
        }

        public IRibbonToggleButton Create(IOfficeActionFactory buttonActionFactory)
        {
            // The same setting key is passed to the command and to the button. Keep the two
            // literals identical, or the command and the button would be given different keys.
            var buttonAction = buttonActionFactory.Create<ToggleRuntimeSettingCommand>(
                new ToggleRuntimeSettingCommand("DebugRenderingTextOutline"));

            return new ConfigurationToggleButton(_id, s_name, "DebugRenderingTextOutline", buttonAction, s_icon, s_screenTip, s_superTip, s_keyTip,
                _configuration);
        }
    }
}
