/*
 * Pop-up view holding an ordered array of steps plus a compact flag; each step wraps its own view
 * and next text.
 */
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.StateMachine.Views;

public class WizardView : IApplicationView
{
    public WizardView(ImmutableArray<WizardViewStep> steps, bool compact)
    {
        Steps = steps;
        Compact = compact;
    }

    public bool Compact { get; }

    public ImmutableArray<WizardViewStep> Steps { get; }

    public string Title => "Wizard";

    public ApplicationViewType ViewType => ApplicationViewType.PopUp;
}
