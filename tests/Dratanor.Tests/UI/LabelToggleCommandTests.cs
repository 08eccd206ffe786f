/*
 * Checks BarTotalLabelsToggleVM with a command container that records every command it bakes and
 * then executes. Setting State sends a command only when the state actually changes. Setting it to
 * null, the indeterminate state, sends a command that hides the labels and leaves State at false.
 */
using Dratanor.Events;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Commands;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.UI.ViewModels.ToolboxEdits.Properties;
using Xunit;

namespace Dratanor.Tests.UI;

public class LabelToggleCommandTests
{
    private sealed class RecordingCommands : IStatefulCommandHandlerContainer
    {
        public List<object> Executed { get; } = new();

        /// <summary>
        /// Each command is wrapped in a handler that, when executed, appends the command to
        /// Executed. This lets the test inspect what the toggle sent.
        /// </summary>
        public IStatefulCommandHandler Bake<TCommand>(TCommand command) => new Handler(() => Executed.Add(command!));

        private sealed class Handler(Action execute) : IStatefulCommandHandler
        {
            private EventSource<ICommandEvaluator, EventArgs> _canExecuteChanged;
            public IEvent<ICommandEvaluator, EventArgs> CanExecuteChanged => _canExecuteChanged.Get();
            public bool CanExecute() => true;
            public void Execute() => execute();
            public bool TryExecute() { execute(); return true; }
        }
    }

    [Fact]
    public void OnlyAChangedStateSendsACommandAndAnIndeterminateClickHides()
    {
        var commands = new RecordingCommands();
        var toggle = new BarTotalLabelsToggleVM(PlotDefinitionKey.CreateUnique(), PageObjectKey.CreateUnique(), commands);

        toggle.State = true;
        // Setting the same value again sends nothing, so only two commands are recorded.
        toggle.State = true;
        toggle.State = null;

        Assert.Equal(2, commands.Executed.Count);
        // The second command comes from the null assignment and carries LabelVisible false.
        Assert.False(Assert.IsType<SetLabelVisibilityCommand>(commands.Executed[1]).LabelVisible);
        Assert.False(toggle.State);
    }
}
