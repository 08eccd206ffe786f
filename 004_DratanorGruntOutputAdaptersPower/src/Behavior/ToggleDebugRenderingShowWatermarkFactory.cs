/*
 * Describes a ribbon toggle for the runtime setting DebugRenderingShowWatermark. CreateElement
 * builds the declarative element. Create builds a ConfigurationToggleButton whose action runs a
 * ToggleRuntimeSettingCommand for that setting. Both forms use the id obtained from the provider
 * in the constructor.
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
    public sealed class ToggleDebugRenderingShowWatermarkFactory : IRibbonToggleButtonFactory, IIdentifiableElementFactory, IElementFactory<ToggleButtonElement>
    {
        private static readonly AbstractIcons s_icon = AbstractIcons.UserTransparencyNormal;
        private static readonly string s_keyTip = "DW";
        private static readonly string s_name = "Watermark enabled";
        private static readonly string s_screenTip = "Turn rendering watermark On/Off";
        private static readonly string s_superTip = "";

        private readonly IConfiguration _configuration;
        private readonly string _id;

        public ToggleDebugRenderingShowWatermarkFactory(IConfiguration configuration, IElementIdProvider<IIdentifiableElementFactory> buttonIdProvider)
        {
            _configuration = configuration;
            _id = buttonIdProvider.CreateID<ToggleDebugRenderingShowWatermarkFactory>();
        }

        public ToggleButtonElement CreateElement()
        {
            var size = Size.Normal;
            var display = RibbonLabelDisplay.OnRight;
            // The label text is still attached to the element, but showLabel is false here,
            // whereas the Show warnings element shows its label.
            var showLabel = false;
            var visible = true;
            var enabled = true;
            var labelElement = new LabelAttributeElement(s_name, display);

            return ToggleButtonElement.Create(_id, labelElement, size, visible, showLabel, enabled);
        }

        public IRibbonToggleButton Create(IOfficeActionFactory buttonActionFactory)
        {
            // The setting key appears here and again in the button below. Keep both literals
            // identical, or the command and the button would be given different keys.
            var buttonAction = buttonActionFactory.Create<ToggleRuntimeSettingCommand>(
                new ToggleRuntimeSettingCommand("DebugRenderingShowWatermark"));

            return new ConfigurationToggleButton(_id, s_name,"DebugRenderingShowWatermark", buttonAction, s_icon, s_screenTip, s_superTip, s_keyTip,
                _configuration);
        }
    }
}
