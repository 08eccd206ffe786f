using Dratanor.Library.Optimization;
using Xunit;

namespace Dratanor.Tests.Foundation;

public class InterlockedBooleanTests
{
    [Fact]
    public void ResumingReportsARefusedAccessOnceAndClearsIt()
    {
        // SuspendService swaps its dirty flag back to false on resume and reports the value it held.
        var service = new SuspendService();
        var reports = new List<bool>();
        service.Resumed.Add((_, args) => reports.Add(args.Dirty), weak: false);

        using (service.Suspend())
        {
            Assert.False(service.TryAccess());
            Assert.False(service.TryAccess());
        }

        using (service.Suspend())
        {
        }

        Assert.True(service.TryAccess());
        Assert.Equal(new[] { true, false }, reports);
    }
}
