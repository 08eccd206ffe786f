/*
 * Declares and builds the ribbon button that opens the connections manager. The constructor stores
 * the state manager and fixes _id from the provider. CreateElement describes a small labelled
 * button under that id. Create wraps a generic functionality command in an action and hands it,
 * with the state manager, to a dedicated button type.
 */
using Dratanor.Grunt.OutputAdapters.PowerPoint.Extensibility;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Ribbon;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Ribbon.Buttons;
using Dratanor.Office.Augmentation.Extensibility;
using Dratanor.Office.Extensibility.Attributes;
using Dratanor.Office.Extensibility.Elements;
using Dratanor.Oak.Core;
using Dratanor.Oak.UI.Commands;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior
{
    public sealed class ShowDataConnectionsFactory
        : IRibbonButtonFactory, IIdentifiableElementFactory, IElementFactory<ButtonElement>
    {
        public ShowDataConnectionsFactory(IApplicationStateManager applicationStateManager,
                                          IElementIdProvider<IIdentifiableElementFactory> buttonIdProvider)
        {
            _applicationStateManager = applicationStateManager;
            _buttonIdProvider = buttonIdProvider;
            _id = _buttonIdProvider.CreateID<ShowDataConnectionsFactory>();
        }

        public ButtonElement CreateElement()
        {
            // Small size here, where most sibling factories in this folder declare Size.Normal.
            var size = Size.Small;
            var labelDisplay = RibbonLabelDisplay.Normal;

            var attributeLabel = new LabelAttributeElement(s_name, labelDisplay);

            return ButtonElement.Create(_id, attributeLabel, size);
        }

        public IRibbonButton Create(IOfficeActionFactory buttonActionFactory)
        {
            // The shared functionality command is pointed at the ConnectionsManager value. The
            // agenda factory uses the same command type with a different value.
            var command = new StartRibbonFunctionalityCommand(StartRibbonFunctionalityCommand.RibbonFunctionalities.ConnectionsManager);
            IOfficeAction action = buttonActionFactory.Create(command);

            // This button type receives the application state manager and no icon, unlike the
            // SimpleRibbonButton used by the plain factories.
            return new ShowDataConnectionsRibbonButton(_id, s_name, action, _applicationStateManager);
        }

        private static readonly string s_name = "Connections";

        private readonly IApplicationStateManager _applicationStateManager;
        private readonly IElementIdProvider<IIdentifiableElementFactory> _buttonIdProvider;
        private readonly string _id;
    }
}
