/*
 * Checks the SelectionManager's tree of selections: selecting chart/series1 also adds chart, and
 * only selected nodes without selected children count as leaves. Every test records the events
 * subscribed in the constructor. The assertions therefore fix their order: changing, then removals
 * and additions, then changed, raised only when something differs. Further tests cover toggling,
 * capping at a node type, refusing changes from inside handlers, recovering after a handler
 * throws, and a monitor that filters by type.
 */
using System.Collections;
using Dratanor.Events;
using Dratanor.SelectionSystem;
using Dratanor.SelectionSystem.EventArguments;
using Xunit;

namespace Dratanor.Tests.SelectionSystem;

public class SelectionManagerTests
{
    private readonly SelectionManager _manager = new();
    private readonly List<string> _events = [];
    private EventListener _listener;

    public SelectionManagerTests()
    {
        // xUnit creates a new instance for each test, so every test starts with an empty manager
        // and an empty event list.
        _listener.SubscribeStrong<ISelectionManager, EventArgs>(_manager.SelectionChanging, (_, _) => _events.Add("changing"));
        _listener.SubscribeStrong<ISelectionManager, EventArgs>(_manager.SelectionChanged, (_, _) => _events.Add("changed"));
        _listener.SubscribeStrong<ISelectionEventProvider, SelectionAddedEventArgs>(_manager.SelectionAdded, (_, a) => _events.Add("+" + a.Selection));
        _listener.SubscribeStrong<ISelectionEventProvider, SelectionRemovedEventArgs>(_manager.SelectionRemoved, (_, a) => _events.Add("-" + a.Selection));
    }

    [Fact]
    public void SelectingANodeAddsItsMissingAncestorsAndCountsTheLeaves()
    {
        _manager.Select(new TestSelection("chart/series1"));
        _manager.Select(new TestSelection("chart/series2"));

        // The first Select adds the missing ancestor chart before chart/series1. The second finds
        // chart already selected and adds only chart/series2. Each operation sits between one
        // changing and one changed.
        Assert.Equal(["changing", "+chart", "+chart/series1", "changed", "changing", "+chart/series2", "changed"], _events);
        // The leaves are series1 and series2; chart has children, so it is selected but is not a
        // leaf.
        Assert.Equal(2, _manager.LeafCount);
        Assert.True(_manager.IsSelected(new TestSelection("chart")));
        Assert.False(_manager.IsLeaf(new TestSelection("chart")));
        Assert.True(_manager.IsLeaf(new TestSelection("chart/series1")));
        // Get returns the parent first, then the children in the order they were selected.
        Assert.Equal(["chart", "chart/series1", "chart/series2"], _manager.Get<TestSelection>().Select(x => x.Path));
    }

    [Fact]
    public void SelectOnlyRaisesEventsForTheDifferencesAlone()
    {
        _manager.Select([new TestSelection("chart/series1"), new TestSelection("table")]);
        _events.Clear();

        // Against chart, chart/series1 and table, only table is removed and chart/series2 added;
        // chart and chart/series1 raise nothing.
        _manager.SelectOnly([new TestSelection("chart/series1"), new TestSelection("chart/series2")]);

        Assert.Equal(["changing", "-table", "+chart/series2", "changed"], _events);
        Assert.Equal(2, _manager.LeafCount);
    }

    [Fact]
    public void SelectOnlyOfAParentDropsItsChildren()
    {
        _manager.Select(new TestSelection("chart/series1"));
        // Selecting only the parent removes its selected children, so chart becomes a leaf.
        _manager.SelectOnly(new TestSelection("chart"));

        Assert.True(_manager.IsLeaf(new TestSelection("chart")));
        Assert.False(_manager.IsSelected(new TestSelection("chart/series1")));
    }

    [Fact]
    public void DeselectingTheLastChildLeavesNothingSelected()
    {
        _manager.Select([new TestSelection("chart/series1"), new TestSelection("chart/series2")]);
        // With series2 still selected, chart stays selected.
        _manager.Deselect(new TestSelection("chart/series1"));
        Assert.True(_manager.IsSelected(new TestSelection("chart")));

        // Removing the last child also removes the ancestor, so nothing is left.
        _manager.Deselect(new TestSelection("chart/series2"));
        Assert.True(_manager.IsEmpty);
        Assert.Equal(0, _manager.LeafCount);
    }

    [Fact]
    public void ToggleSelectsAndDeselectsAndAGroupTogglesAsAWhole()
    {
        var a = new TestSelection("a");
        var b = new TestSelection("b");
        _manager.SelectToggle(a);
        Assert.True(_manager.IsSelected(a));

        // With only a selected, toggling the group selects both; with both selected, toggling it
        // again deselects both.
        _manager.SelectToggle([a, b]);
        Assert.True(_manager.IsSelected(a) && _manager.IsSelected(b));

        _manager.SelectToggle([a, b]);
        Assert.True(_manager.IsEmpty);
    }

    [Fact]
    public void CapAtRemovesEverythingBelowNodesOfTheType()
    {
        // chart is an OtherSelection and table a TestSelection, and a child is added below each of
        // them next.
        _manager.Select([new OtherSelection("chart"), new TestSelection("table")]);
        _manager.Select(new TestSelection("chart/series1"));
        _manager.Select(new TestSelection("table/cell"));
        _events.Clear();

        // CapAt removes descendants only below OtherSelection nodes: chart/series1 goes,
        // table/cell stays, and chart becomes a leaf.
        _manager.CapAt<OtherSelection>();

        Assert.Equal(["changing", "-chart/series1", "changed"], _events);
        Assert.True(_manager.IsLeaf(new TestSelection("chart")));
        Assert.True(_manager.IsSelected(new TestSelection("table/cell")));
    }

    [Fact]
    public void AnOperationThatChangesNothingRaisesNoEvents()
    {
        _manager.Select(new TestSelection("a"));
        _events.Clear();

        // Reselecting a, selecting an empty set and deselecting b, which was never selected,
        // change nothing and raise no event.
        _manager.Select(new TestSelection("a"));
        _manager.Select(Array.Empty<ISelectionNode>());
        _manager.Deselect(new TestSelection("b"));

        Assert.Empty(_events);
    }

    [Fact]
    public void AnEmptySelectOnlyClearsUnlessItIsACommonRootGroup()
    {
        _manager.Select(new TestSelection("list/item"));
        // An empty common-root group keeps only the parent it creates: list replaces list/item and
        // becomes a leaf.
        _manager.SelectOnly(new EmptyGroup("list"));
        Assert.True(_manager.IsLeaf(new TestSelection("list")));

        // An empty plain set clears the selection.
        _manager.SelectOnly(Array.Empty<ISelectionNode>());
        Assert.True(_manager.IsEmpty);
    }

    [Fact]
    public void ChangingTheSelectionFromAnEventHandlerThrows()
    {
        // The handler tries to change the selection while the first change is still in progress.
        _listener.SubscribeStrong<ISelectionManager, EventArgs>(_manager.SelectionChanged,
            (_, _) => _manager.Select(new TestSelection("b")));

        // The nested Select throws, and the exception propagates out of the outer Select.
        Assert.Throws<InvalidOperationException>(() => _manager.Select(new TestSelection("a")));
    }

    [Fact]
    public void AHandlerThatThrowsDoesNotBlockLaterChanges()
    {
        bool fail = true;
        _listener.SubscribeStrong<ISelectionEventProvider, SelectionAddedEventArgs>(_manager.SelectionAdded,
            (_, _) => { if (fail) throw new NotSupportedException(); });

        // The handler's exception propagates out of Select.
        Assert.Throws<NotSupportedException>(() => _manager.Select(new TestSelection("a")));
        fail = false;
        _manager.Select(new TestSelection("b"));

        // IsChanging is reset after the failure, so the next Select goes through.
        Assert.False(_manager.IsChanging);
        Assert.True(_manager.IsSelected(new TestSelection("b")));
    }

    [Fact]
    public void ATypeMonitorSeesAndSelectsOnlyItsType()
    {
        // The monitor wraps the manager and deals only with OtherSelection nodes.
        var monitor = new SelectionTypeMonitorSelectionService<OtherSelection>(_manager);
        var added = new List<ISelection>();
        _listener.SubscribeStrong<ISelectionEventProvider, SelectionAddedEventArgs>(monitor.SelectionAdded, (_, a) => added.Add(a.Selection));

        // Only b reaches the monitor's events and count. c, selected on the manager directly,
        // raises no monitor event.
        monitor.Select([new TestSelection("a"), new OtherSelection("b")]);
        _manager.Select(new TestSelection("c"));

        Assert.Equal(["b"], added.Select(x => x.ToString()));
        Assert.Equal(1, monitor.Count);
        Assert.False(monitor.IsSelected(new TestSelection("c")));
    }

    /// <summary>
    /// A group that holds no nodes but names a parent through CreateParentSelection, used for the
    /// empty common-root case.
    /// </summary>
    private sealed class EmptyGroup(string parent) : ICommonRootFilterGroup
    {
        public ISelectionNode CreateParentSelection() => new TestSelection(parent);

        public IEnumerator<ISelectionNode> GetEnumerator() => Enumerable.Empty<ISelectionNode>().GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
