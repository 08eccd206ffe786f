/*
 * Checks the option lists that settings offer. The built-in magnitude list has a fixed order and
 * is looked up by key or by index. A test subclass of OptionProviderBase adds, inserts, removes
 * and replaces options, and each change is recorded from CollectionChanged. Options that are
 * absent, or whose key is already taken, are refused without raising an event or changing the
 * count.
 */
using System.Collections.Immutable;
using System.Collections.Specialized;
using Dratanor.Dynamic;
using Dratanor.Library.Collections;
using Dratanor.Library.Serializable.References;
using Dratanor.Oak.Core.OptionProviders;
using Xunit;

namespace Dratanor.Tests.Dynamic;

/// <summary>
/// The option lists that settings offer: kept in order, found by their id, each change reported.
/// </summary>
public sealed class OptionProviderTests
{
    /// <summary>
    /// Exposes the protected Update so the test can swap the whole list in one step.
    /// </summary>
    private sealed class Magnitudes : OptionProviderBase<MagnitudeOption>
    {
        public void Replace(params MagnitudeOption[] options) => Update([.. options]);
    }

    /// <summary>
    /// Makes an option whose key comes from id, named "x" plus the id, with the given magnitude.
    /// </summary>
    private static MagnitudeOption Option(int id, int magnitude) => new(Key.FromInt32(id), "x" + id, "", magnitude);

    [Fact]
    public void The_magnitudes_are_offered_in_order_and_found_by_their_id()
    {
        var provider = MagnitudeOptionProvider.Create();

        Assert.Equal([2, 0, -3, -6, -9], provider.Select(o => o.Magnitude));
        Assert.Equal(0, provider.GetByID(MagnitudeOptionProvider.DefaultKey).Magnitude);
        // Index 3 is the fourth entry of 2, 0, -3, -6, -9, so its magnitude is -6.
        Assert.Equal(-6, provider[3].Magnitude);
        Assert.False(provider.ContainsID(Key.FromInt32(9)));
    }

    [Fact]
    public void Each_change_is_reported_with_the_position_it_had()
    {
        var provider = new Magnitudes();
        var changes = new List<NotifyCollectionChangedEventArgs<MagnitudeOption>>();
        // Kept strong so that the lambda recording the events stays alive.
        provider.CollectionChanged.Add((_, args) => changes.Add(args), weak: false);
        var first = Option(1, 0);
        var second = Option(2, -3);

        provider.Add(first);
        provider.Insert(0, second);
        provider.Remove(first);
        // Trace: Add gives [first], reported at 0; Insert gives [second, first], reported at 0;
        // Remove takes first from index 1; Replace then resets the list, reporting second as the
        // only old item.
        provider.Replace(Option(3, 2), Option(4, -6));

        Assert.Equal([(NotifyCollectionChangedAction.Add, 0), (NotifyCollectionChangedAction.Add, 0), (NotifyCollectionChangedAction.Remove, 1)],
            changes.Take(3).Select(c => (c.Action, c.Action == NotifyCollectionChangedAction.Remove ? c.OldStartingIndex : c.NewStartingIndex)));
        Assert.Equal(NotifyCollectionChangedAction.Reset, changes[3].Action);
        Assert.Same(second, Assert.Single(changes[3].OldItems));
        Assert.Equal([2, -6], provider.Select(o => o.Magnitude));
        // After the reset, the key of the removed second option is no longer found.
        Assert.False(provider.ContainsID(Key.FromInt32(2)));
    }

    [Fact]
    public void An_option_that_is_not_there_or_whose_id_is_taken_is_refused()
    {
        var provider = new Magnitudes();
        provider.Add(Option(1, 0));
        var changes = 0;
        provider.CollectionChanged.Add((_, _) => changes++, weak: false);

        // Removing an option that is not in the list throws, and adding a key already held throws
        // an ArgumentException.
        Assert.Throws<InvalidOperationException>(() => provider.Remove(Option(5, 0)));
        Assert.ThrowsAny<ArgumentException>(() => provider.Add(Option(1, 3)));
        // Neither refused call raised CollectionChanged, and the list still holds its one option.
        Assert.Equal(0, changes);
        Assert.Equal(1, provider.Count);
    }
}
