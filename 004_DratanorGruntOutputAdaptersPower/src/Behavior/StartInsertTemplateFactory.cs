/*
 * Builds the Template ribbon button in two stages that share one ID. CreateElement returns a
 * normal-size element with a text label for the ribbon layout. Create wraps a Template
 * ribbon-functionality command in an action and gives it to a dedicated template button. That
 * button also receives the key tip and the application state manager. The ID is fetched once in
 * the constructor, keyed on this factory type.
 */
using Dratanor.Grunt.OutputAdapters.PowerPoint.Extensibility;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Ribbon;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Ribbon.Buttons;
using Dratanor.Oak.Core;
using Dratanor.Oak.UI.Commands;
using Dratanor.Office.Augmentation.Extensibility;
using Dratanor.Office.Extensibility.Attributes;
using Dratanor.Office.Extensibility.Elements;
using StartRibbonFunctionalityCommand = Dratanor.Oak.UI.Commands.StartRibbonFunctionalityCommand;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior;

public sealed class StartInsertTemplateFactory : IRibbonButtonFactory, IIdentifiableElementFactory, IElementFactory<ButtonElement>
{
    private readonly IApplicationStateManager                        _applicationStateManager;
    private readonly IElementIdProvider<IIdentifiableElementFactory> _buttonIdProvider;
    private readonly string                                          _id;

    private static readonly string s_keyTip = "IT";
    private static readonly string s_name   = "Template";

    public StartInsertTemplateFactory(IApplicationStateManager applicationStateManager, IElementIdProvider<IIdentifiableElementFactory> buttonIdProvider)
    {
        _applicationStateManager = applicationStateManager;
        _buttonIdProvider        = buttonIdProvider;

        // Computed once, so the layout element and the live button made from this instance share
        // an ID.
        _id = buttonIdProvider.CreateID<StartInsertTemplateFactory>();
    }

    public ButtonElement CreateElement()
    {
        var size        = Size.Normal;
        var labelDisplay = RibbonLabelDisplay.Text;
        var labelElement = new LabelAttributeElement(s_name, labelDisplay);

        // Normal size, text label, with the ribbon's default tips.
        return ButtonElement.Create(_id, labelElement, size);
    }

    public IRibbonButton Create(IOfficeActionFactory buttonActionFactory)
    {
        // Template is the member that sets this command apart from the Chart, Gantt and Visual
        // Grid ones.
        var command    = new Oak.UI.Commands.StartRibbonFunctionalityCommand(StartRibbonFunctionalityCommand.RibbonFunctionalities.Template);
        var action     = buttonActionFactory.Create(command);

        return new StartInsertTemplateRibbonButton (_id, s_name, s_keyTip, action, _applicationStateManager);
    }
}
