/*
 * Checks that FunctionalList's queries and edits return new lists and leave the source unchanged.
 * It also checks that two lists with equal items in the same order are equal and hash the same.
 */
using Dratanor.Foundation;
using Dratanor.Library.Extensions;
using Xunit;

namespace Dratanor.Tests.Foundation;

public class FunctionalListTests
{
    [Fact]
    public void OrderingAndDistinctBuildNewListsAndLeaveTheSourceAsItWas()
    {
        var source = FunctionalList.Create("b", "a", "b", "c");

        // Sorting keeps both "b" entries.
        Assert.Equal(new[] { "a", "b", "b", "c" }, source.OrderBy(x => x));
        // Distinct keeps the first occurrence of each item in source order.
        Assert.Equal(new[] { "b", "a", "c" }, source.Distinct());
        Assert.Equal(new[] { "b", "b" }, source.Where(x => x == "b"));

        // SetItem then Remove work on new lists: "b" becomes "z", then "a" goes, giving z, b, c.
        var changed = source.SetItem(0, "z").Remove("a");
        Assert.Equal(new[] { "z", "b", "c" }, changed);
        Assert.Equal(new[] { "b", "a", "b", "c" }, source);
    }

    [Fact]
    public void ListsHoldingEqualItemsInTheSameOrderAreEqual()
    {
        // A new list per project update must compare equal, so DistinctUntilChanged drops it.
        var first = new[] { "a", "b" }.ToFunctionalList();
        var again = FunctionalList.Create("a", "b");

        Assert.Equal(first, again);
        // Equal lists must also hash alike, or hashed comparisons would treat them as different.
        Assert.Equal(first.GetHashCode(), again.GetHashCode());
        // Order counts, and so does length.
        Assert.NotEqual(first, FunctionalList.Create("b", "a"));
        Assert.NotEqual(first, FunctionalList.Create("a"));
    }
}
