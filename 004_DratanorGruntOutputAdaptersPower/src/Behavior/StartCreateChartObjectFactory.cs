/*
 * Builds the Chart ribbon button in two stages that share one ID. CreateElement describes a
 * normal-size button with a text label for the ribbon layout. Create builds the live button, which
 * runs a chart ribbon-functionality command through the action factory it is given. The ID is
 * fetched once in the constructor from the provider, keyed on this factory type. The application
 * state manager is only passed on to the button.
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

public sealed class StartCreateChartObjectFactory : IRibbonButtonFactory, IIdentifiableElementFactory, IElementFactory<ButtonElement>
{
    private readonly IApplicationStateManager               _applicationStateManager;
    private readonly IElementIdProvider<IIdentifiableElementFactory> _buttonIdProvider;
    private readonly string                                 _id;

    private static readonly string s_keyTip = "IC";
    private static readonly string s_name   = "Chart";

    public StartCreateChartObjectFactory(IApplicationStateManager applicationStateManager, IElementIdProvider<IIdentifiableElementFactory> buttonIdProvider)
    {
        _applicationStateManager = applicationStateManager;
        _buttonIdProvider        = buttonIdProvider;

        // Computed once and stored, so the layout element and the live button report the same ID
        // however often either method runs.
        _id = buttonIdProvider.CreateID<StartCreateChartObjectFactory>();
    }

    public ButtonElement CreateElement()
    {
        var size        = Size.Normal;
        var labelDisplay   = RibbonLabelDisplay.Text;
        var labelElement   = new LabelAttributeElement(s_name, labelDisplay);

        // Normal size, text label, with the ribbon's default tips; the key tip's text goes to the
        // button in Create.
        return ButtonElement.Create(_id, labelElement, size);
    }

    public IRibbonButton Create(IOfficeActionFactory buttonActionFactory)
    {
        // The Chart member picks what the shared command starts. The Gantt, Visual Grid and
        // Template factories differ from this one only in this member and in the button type, name
        // and key tip.
        var command    = new Oak.UI.Commands.StartRibbonFunctionalityCommand(StartRibbonFunctionalityCommand.RibbonFunctionalities.Chart);
        var action     = buttonActionFactory.Create(command);

        return new StartCreateChartObjectRibbonButton(_id, s_name, s_keyTip, action, _applicationStateManager);
    }
}
