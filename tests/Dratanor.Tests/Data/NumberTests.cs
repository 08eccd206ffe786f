/*
 * Checks Number equality: a default Number with no format compares without failing, and numbers
 * that compare equal also hash alike.
 */
using Dratanor.Data.Infrastructure.Primitives;
using Xunit;

namespace Dratanor.Tests.Data;

public sealed class NumberTests
{
    [Fact]
    public void A_number_whose_format_was_never_set_compares_without_failing()
    {
        Assert.True(default(Number).Equals(default(Number)));
    }

    [Fact]
    public void Numbers_that_compare_equal_are_one_entry_of_a_set()
    {
        // 0.1 + 0.2 is not exactly 0.3 as a double, yet the set keeps one entry, so equality and
        // hashing both allow that difference.
        Assert.Single(new HashSet<Number> { new(0.1 + 0.2), new(0.3) });
    }
}
