/*
 * Declares and builds the ribbon button that starts license activation. The constructor keeps the
 * state manager and fixes _id. CreateElement declares a normal-size element under that id without
 * a label element. Create wraps a StartActivateLicenseCommand in an action and hands it, with the
 * state manager, to a SettingsUpdateRibbonButton.
 */
using Dratanor.Grunt.OutputAdapters.PowerPoint.Extensibility;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Ribbon;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Ribbon.Buttons;
using Dratanor.Office.Augmentation.Extensibility;
using Dratanor.Office.Extensibility.Attributes;
using Dratanor.Office.Extensibility.Elements;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Commands;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior
{
    public class StartActivateLicenseFactory
        : IRibbonButtonFactory, IIdentifiableElementFactory, IElementFactory<ButtonElement>
    {
        public StartActivateLicenseFactory(IApplicationStateManager applicationStateManager,
                                           IElementIdProvider<IIdentifiableElementFactory> buttonIdProvider)
        {
            _applicationStateManager = applicationStateManager;
            _id = buttonIdProvider.CreateID<StartActivateLicenseFactory>();
        }

        public ButtonElement CreateElement()
        {
            var size = Size.Normal;

            // This overload takes no label element. The four boolean flags are passed as they
            // stand, and their meaning is defined by ButtonElement.Create.
            return ButtonElement.Create(_id, size, true, false, false, true);
        }

        public IRibbonButton Create(IOfficeActionFactory buttonActionFactory)
        {
            var command = new StartActivateLicenseCommand(false);
            var action = buttonActionFactory.Create(command);

            // The key tip is passed where other factories pass a display name. The state manager
            // goes to the settings-update button, not to the element.
            return new SettingsUpdateRibbonButton(_id, s_keyTip, action, _applicationStateManager);
        }

        private readonly IApplicationStateManager _applicationStateManager;
        private readonly string _id;

        private const string s_keyTip = "GS";
    }
}
