/*
 * FakeHost builds interface implementations whose named members run the given delegates. The
 * window records every UI operation it receives, and the manager runs its callback at once on that
 * window with a null container. The test then drives the trial prompt's view model as a user would
 * and checks which message the effect's task returns.
 */
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Licensing.Effects;
using Dratanor.Oak.Core.Licensing.Messages;
using Dratanor.Oak.Core.Positioning;
using Dratanor.Oak.UI.ViewModels;
using Dratanor.Tests.PowerPoint;
using Dratanor.WebApi.Models;
using Xunit;

namespace Dratanor.Tests.Licensing;

public class TrialPromptTests
{
    [Fact]
    public async Task ADowngradeAnsweredOnTheTrialPromptReachesTheEffectOnceExplained()
    {
        var operations = new List<IUIOperation>();
        var window = FakeHost.Create<IUIHandler>(("Execute", (Action<IUIOperation>)operations.Add));
        var ui = FakeHost.Create<IGlobalUIManager>(("ExecuteOnFirstActiveWindow",
            (Action<Action<IUIHandler, IStatefulCommandHandlerContainer>>)(run => run(window, null))));
        var information = new BusinessTrialMemberLicenseUnitInformation(DateTime.UtcNow.AddDays(2), "Org", "admin@example.test");

        // Run returns a task that completes only when the prompt is answered.
        var answer = new ShowTrialPromptLicenseEffect(2, "ann@example.test", information).Run(ui);
        // The prompt the operation table's handler shows for the operation.
        var prompt = new TrialPromptDialogVM(Assert.IsType<TrialPromptUIOperation>(Assert.Single(operations)));
        Assert.Equal((TrialPromptViewState.BusinessMemberExpiresSoon, "admin@example.test"), (prompt.State, prompt.AdminEmail));
        // Downgrade on its own only moves the prompt to the explanation state and does not answer
        // the effect yet.
        prompt.Downgrade.Execute(null);

        Assert.Equal(TrialPromptViewState.ExplainDowngrade, prompt.State);
        Assert.False(answer.IsCompleted);
        prompt.ConfirmDowngrade.Execute(null);
        // Closing after the confirmation does not replace the answer that was already given.
        prompt.CloseUnanswered();
        Assert.IsType<DowngradeToReaderMessage>(await answer);
    }
}
