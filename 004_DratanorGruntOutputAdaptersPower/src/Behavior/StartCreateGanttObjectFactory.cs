/*
 * Builds the Gantt ribbon button in two stages that share one ID. CreateElement gives a
 * normal-size, text-labelled element for the ribbon layout. Create turns a Gantt
 * ribbon-functionality command into an action and wraps it in a dedicated Gantt button. That
 * button also receives the key tip and the application state manager. The ID comes from the
 * provider once, in the constructor, keyed on this factory type.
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

public sealed class StartCreateGanttObjectFactory : IRibbonButtonFactory, IIdentifiableElementFactory, IElementFactory<ButtonElement>
{
    private readonly IApplicationStateManager                        _applicationStateManager;
    private readonly IElementIdProvider<IIdentifiableElementFactory> _buttonIdProvider;
    private readonly string                                          _id;

    private static readonly string s_keyTip = "IG";
    private static readonly string s_name   = "Gantt";

    public StartCreateGanttObjectFactory(IApplicationStateManager applicationStateManager, IElementIdProvider<IIdentifiableElementFactory> buttonIdProvider)
    {
        _applicationStateManager = applicationStateManager;
        _buttonIdProvider        = buttonIdProvider;

        // Fetched once, so CreateElement and Create hand out the same ID and the layout entry and
        // the live button stay paired.
        _id = buttonIdProvider.CreateID<StartCreateGanttObjectFactory>();
    }

    public ButtonElement CreateElement()
    {
        var size        = Size.Normal;
        var labelDisplay   = RibbonLabelDisplay.Text;
        var labelElement   = new LabelAttributeElement(s_name, labelDisplay);

        // Normal size, text label, with the ribbon's default tips.
        return ButtonElement.Create(_id, labelElement, size);
    }

    public IRibbonButton Create(IOfficeActionFactory buttonActionFactory)
    {
        // Selecting Gantt here is what separates this command from the one the Chart, Visual Grid
        // and Template factories build. The action factory turns the command into the action the
        // button runs.
        var command = new Oak.UI.Commands.StartRibbonFunctionalityCommand(StartRibbonFunctionalityCommand.RibbonFunctionalities.Gantt);
        var action  = buttonActionFactory.Create(command);

        return new StartCreateGanttObjectRibbonButton(_id, s_name, s_keyTip, action, _applicationStateManager);
    }
}
