/*
 * Builds the Visual Grid ribbon button in two stages that share one ID. CreateElement returns a
 * normal-size element with a text label for the ribbon layout. Create wraps a VisualGrid
 * ribbon-functionality command in an action and gives it to a dedicated Visual Grid button. That
 * button also receives the name, key tip and application state manager. The constructor gets the
 * ID once from the provider, keyed on this factory type.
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

public sealed class StartCreateVisualGridFactory : IRibbonButtonFactory, IIdentifiableElementFactory, IElementFactory<ButtonElement>
{
    private readonly IApplicationStateManager                        _applicationStateManager;
    private readonly IElementIdProvider<IIdentifiableElementFactory> _buttonIdProvider;
    private readonly string                                          _id;

    private static readonly string s_keyTip = "IV";
    private static readonly string s_name   = "Visual Grid";

    public StartCreateVisualGridFactory(IApplicationStateManager applicationStateManager, IElementIdProvider<IIdentifiableElementFactory> buttonIdProvider)
    {
        _applicationStateManager = applicationStateManager;
        _buttonIdProvider        = buttonIdProvider;

        // Stored once and reused by both CreateElement and Create, so the layout element and the
        // live button carry one ID.
        _id = buttonIdProvider.CreateID<StartCreateVisualGridFactory>();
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
        // The VisualGrid member is the only part of this command that differs from the other
        // start-functionality factories. The action factory turns the command into the callback
        // the button holds.
        var command = new Oak.UI.Commands.StartRibbonFunctionalityCommand(StartRibbonFunctionalityCommand.RibbonFunctionalities.VisualGrid);
        var action  = buttonActionFactory.Create(command);

        return new StartCreateVisualGridRibbonButton(_id, s_name, s_keyTip, action, _applicationStateManager);
    }
}
