/*
 * Checks how ToolboxSubscriptPropertyVM is wired to a toggle source. States pushed from the source
 * update the context's State without being sent back, while setting IsChecked from the view sends
 * the value to ChangeStateFromTarget. The fake source pushes states through a Subject and records
 * each sent value.
 */
using System.Reactive.Subjects;
using Dratanor.Oak.UI.ViewModels.ToolboxEdits;
using Dratanor.Oak.UI.ViewModels.ToolboxEdits.Properties;
using Xunit;

namespace Dratanor.Tests.UI;

public class ToolboxToggleTests
{
    private sealed record ToggleState(ToolboxControlState State, bool Value) : IToolboxToggleControlState;

    private sealed class ToggleSource : IToolboxToggleSource
    {
        public Subject<IToolboxToggleControlState> States { get; } = new();
        public List<bool> Sent { get; } = new();
        public IObservable<IToolboxToggleControlState> StateChangedFromSource => States;
        public void ChangeStateFromTarget(bool value) => Sent.Add(value);
    }

    [Fact]
    public void OnlyTheUsersClickReachesTheSourceAndAMixedSelectionShowsAsMixed()
    {
        var source = new ToggleSource();
        using var subscript = ToolboxSubscriptPropertyVM.Create(source);

        source.States.OnNext(new ToggleState(ToolboxControlState.Mixed, true));
        Assert.Equal(ToolboxControlState.Mixed, subscript.Context.State);
        source.States.OnNext(new ToggleState(ToolboxControlState.Normal, true));
        // Neither pushed state reached Sent, so updates from the source do not loop back to it.
        Assert.Empty(source.Sent);

        // Only this assignment stands for the user's click; it sends false and leaves State at the
        // Normal last pushed.
        subscript.Context.IsChecked = false;

        Assert.Equal(new[] { false }, source.Sent);
        Assert.Equal(ToolboxControlState.Normal, subscript.Context.State);
    }
}
