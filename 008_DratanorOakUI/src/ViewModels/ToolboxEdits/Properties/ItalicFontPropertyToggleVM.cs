/*
 * Toggles italic text by handing both directions to a command supplied by the caller. Set stores
 * that command and the target, then passes the page object key to the base Set. Turning the toggle
 * on or off runs the same command with a null parameter, so the command itself must decide what to
 * change.
 */
using Dratanor.Library.MVVM;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.UI.Services;
using System.Windows.Input;

namespace Dratanor.Oak.UI.ViewModels.ToolboxEdits.Properties;

public sealed class ItalicFontPropertyToggleVM : FloaterToggleVM<IModifiablePageObjectResult>, IInjectableViewModel
{
    private ICommand? _stateChangedCommand;
    private IStaticCustomizationTarget? _target;

    public ItalicFontPropertyToggleVM(IResultInspector resultInspector)
        : base(resultInspector)
    {
    }

    protected override void ExecuteDisabled()
    {
        // The toggle direction is not passed on; both overrides make the same call. Nothing
        // happens until Set has supplied a command.
        _stateChangedCommand?.Execute(null);
    }

    protected override void ExecuteEnabled()
    {
        _stateChangedCommand?.Execute(null);
    }

    public void Set(PageObjectKey pageObjectKey, IStaticCustomizationTarget target, ICommand stateChangedCommand)
    {
        _target = target;
        _stateChangedCommand = stateChangedCommand;

        Set(pageObjectKey);
    }
}
