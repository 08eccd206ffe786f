/*
 * One wizard step: a required inner view, where null throws ArgumentNullException, and an
 * unchecked next text.
 */
namespace Dratanor.Oak.Core.StateMachine.Views;

public sealed class WizardViewStep
{
    public WizardViewStep(IApplicationView view, string nextText)
    {
        View = view ?? throw new ArgumentNullException(nameof(view));
        NextText = nextText;
    }

    public string NextText { get; }

    public IApplicationView View { get; }
}
