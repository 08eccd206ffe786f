/*
 * Wraps a trial prompt for display in a container window rather than a pop-up, under the fixed
 * title "Your trial".
 */
namespace Dratanor.Oak.Core.StateMachine.Views;

public class TrialPromptView : IApplicationView
{
    public TrialPromptView(ITrialPrompt trialPrompt)
    {
        TrialPrompt = trialPrompt;
    }

    public string Title => "Your trial";

    public ITrialPrompt TrialPrompt { get; }

    public ApplicationViewType ViewType => ApplicationViewType.ContainerWindow;
}
