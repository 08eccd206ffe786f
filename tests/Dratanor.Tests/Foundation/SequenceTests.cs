/*
 * Checks three sequence helpers. A ribbon element drops the null attributes it is given and keeps
 * the others in order. ExclusiveOrDefault returns an item only when exactly one item matches.
 * WithPrevious pairs each value of an observable with the one before it.
 */
using System.Reactive.Subjects;
using Dratanor.Foundation;
using Dratanor.Office.Extensibility.Attributes;
using Dratanor.Office.Extensibility.Elements;
using Dratanor.Office.Extensibility.Interfaces;
using Xunit;

namespace Dratanor.Tests.Foundation;

public class SequenceTests
{
    /// <summary>
    /// Names its element "button" and passes the attributes to ElementBase unchanged.
    /// </summary>
    private sealed class Element(IEnumerable<IAttribute> attributes) : ElementBase("button", attributes);

    [Fact]
    public void RibbonElementsDropTheOptionalAttributesLeftOutAndKeepTheOrder()
    {
        var id = new IdAttribute(new Property("insertChart"));
        var label = new LabelAttribute(new Property("Chart"));

        // The nulls stand for optional attributes left out.
        var element = new Element(new RibbonAttribute[] { id, null, label, null });

        Assert.Equal(new IAttribute[] { id, label }, element.Attributes);
    }

    [Fact]
    public void ExclusiveOrDefaultGivesAnItemOnlyWhenItIsTheOnlyOne()
    {
        Assert.Null(Array.Empty<string>().ExclusiveOrDefault());
        Assert.Equal("a", new[] { "a" }.ExclusiveOrDefault());
        // Two items mean no exclusive one, so the result is null as for an empty array.
        Assert.Null(new[] { "a", "b" }.ExclusiveOrDefault());
        // With a predicate, only the matches count; "b" is the only match.
        Assert.Equal("b", new[] { "a", "b" }.ExclusiveOrDefault(x => x == "b"));
    }

    [Fact]
    public void WithPreviousPairsEachValueWithTheOneBefore()
    {
        var values = new Subject<int>();
        var pairs = new List<(int, int)>();
        // Disposed at the end of the test by the using declaration.
        using var subscription = values.WithPrevious((previous, current) => (previous, current)).Subscribe(pairs.Add);

        values.OnNext(1);
        values.OnNext(2);
        values.OnNext(5);
        values.OnCompleted();

        // Three values give two pairs, since the first value has no value before it.
        Assert.Equal(new[] { (1, 2), (2, 5) }, pairs);
    }
}
