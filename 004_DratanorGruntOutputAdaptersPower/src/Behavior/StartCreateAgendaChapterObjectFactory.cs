/*
 * Declares and builds the main agenda ribbon button. The constructor keeps the state manager and
 * configuration and fixes _id. CreateElement declares an unsized action element labelled with
 * s_name. Create wraps a generic functionality command, set to CreateAgendaObject, in an action.
 * It then passes the action, the name, the key tip, the configuration and the state manager to a
 * dedicated agenda button.
 */
using Dratanor.Grunt.OutputAdapters.PowerPoint.Extensibility;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Ribbon;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Ribbon.Buttons;
using Dratanor.Library.Meta;
using Dratanor.Office.Augmentation.Extensibility;
using Dratanor.Office.Extensibility.Elements;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Configuration;
using Dratanor.Oak.UI.Commands;
using IConfiguration = Dratanor.Oak.Core.Configuration.IConfiguration;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior
{
    public sealed class StartCreateAgendaChapterObjectFactory
        : IRibbonButtonFactory, IIdentifiableElementFactory, IElementFactory<UnsizedButtonElement>
    {
        public StartCreateAgendaChapterObjectFactory(IApplicationStateManager applicationStateManager,
                                                     IConfiguration configuration,
                                                     IElementIdProvider<IIdentifiableElementFactory> buttonIdProvider)
        {
            _applicationStateManager = applicationStateManager;
            // Stored only to hand on to the runtime button in Create. The element built in
            // CreateElement does not use it.
            _configuration = configuration;
            _id = buttonIdProvider.CreateID<StartCreateAgendaChapterObjectFactory>();
        }

        public UnsizedButtonElement CreateElement()
        {
            var labelDisplay = RibbonLabelDisplay.Normal;

            var attributeLabel = new LabelAttributeElement(s_name, labelDisplay);

            // The same three boolean flags are passed by the agenda menu factories. Their meaning
            // is defined by UnsizedButtonElement.CreateAction.
            return UnsizedButtonElement.CreateAction(_id, attributeLabel, true, false, true);
        }

        public IRibbonButton Create(IOfficeActionFactory buttonActionFactory)
        {
            // Same command type as the connections button, selected here by the CreateAgendaObject
            // value.
            var command = new StartRibbonFunctionalityCommand(StartRibbonFunctionalityCommand.RibbonFunctionalities.CreateAgendaObject);
            var action = buttonActionFactory.Create(command);

            // Unlike the simple buttons, this one takes a key tip, the configuration and the state
            // manager, and no icon.
            return new StartCreateAgendaObjectRibbonButton(_id, s_name, s_keyTip, action, _configuration, _applicationStateManager);
        }

        private readonly IApplicationStateManager _applicationStateManager;
        private readonly IConfiguration _configuration;
        private readonly string _id;

        private static readonly string s_name = "Agenda";
        private const string s_keyTip = "IA";
    }
}
