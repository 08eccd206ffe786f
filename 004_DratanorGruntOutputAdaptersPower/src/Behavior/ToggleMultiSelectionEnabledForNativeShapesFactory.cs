/*
 * Describes the "Smart selection" ribbon toggle in two forms that share the id obtained from the
 * provider in the constructor. CreateElement declares a normal-size, visible, enabled toggle with
 * its label on the right. Create builds a MultiSelectionToggleButton bound to an action for a new
 * ToggleMultiSelectionEnabledForNativeShapesCommand and passes the configuration through to the
 * button.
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
    public sealed class ToggleMultiSelectionEnabledForNativeShapesFactory : IRibbonToggleButtonFactory, IIdentifiableElementFactory, IElementFactory<ToggleButtonElement>
    {
        private static readonly AbstractIcons s_icon = AbstractIcons.SelectShapes;
        private static readonly string s_keyTip = "TS";
        private static readonly string s_name = "Smart selection";
        private static readonly string s_screenTip = "Turn Smart Selection On/Off";

        /// <summary>
        /// Two PowerPointEnvironment.NewLine values separate the description from the tip, leaving
        /// an empty line between them.
        /// </summary>
        private static readonly string s_superTip =
            "Smart selection overrides native selection with new features and a smoother workflow." +
            PowerPointEnvironment.NewLine +
            PowerPointEnvironment.NewLine +
            "Tip: Press ESC to disable for the current selection only.";

        private readonly IElementIdProvider<IIdentifiableElementFactory> _buttonIdProvider;
        private readonly IConfiguration _configuration;
        private readonly string _id;

        public ToggleMultiSelectionEnabledForNativeShapesFactory(
            IConfiguration configuration,
            IElementIdProvider<IIdentifiableElementFactory> buttonIdProvider)
        {
            _configuration = configuration;
            _buttonIdProvider = buttonIdProvider;
            // The id is created once per instance and reused by CreateElement and Create, so the
            // declared element and the runtime button carry the same id.
            _id = buttonIdProvider.CreateID<ToggleMultiSelectionEnabledForNativeShapesFactory>();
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
            // Each Create call wraps a new command instance in its own action; only the
            // configuration and the static texts are shared between buttons.
            var buttonAction = buttonActionFactory.Create<ToggleMultiSelectionEnabledForNativeShapesCommand>(
                new ToggleMultiSelectionEnabledForNativeShapesCommand());

            return new MultiSelectionToggleButton(_id, s_name, buttonAction, s_icon, s_screenTip, s_superTip, s_keyTip,
                _configuration);
        }
    }
}
