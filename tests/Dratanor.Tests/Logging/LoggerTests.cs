using System.Runtime.CompilerServices;
using Dratanor.Logging;
using Dratanor.Logging.Loggers;
using Xunit;

namespace Dratanor.Tests.Logging;

// The logger is static and other tests' code logs through it: these run while no other test does.
[CollectionDefinition("Logger", DisableParallelization = true)]
public class LoggerCollection
{
    // The add-in hands its log to the Logger at start (ApplicationRoot), and so do the tests. Until then the Logger
    // queues entries in a queue that the tests running side by side would corrupt.
    [ModuleInitializer]
    internal static void InitializeAsTheAddInDoes() => Logger.Initialize(new DebugLog());
}

[Collection("Logger")]
public class LoggerTests
{
    [Fact]
    public void EntriesLoggedBeforeInitializeReachTheLogInOrder()
    {
        Logger.Reset();
        try
        {
            Logger.Log("first");
            new ApplicationLogger().Log(new InvalidOperationException("second"));

            var log = new MemoryLog();
            Logger.Initialize(log);
            Logger.Log("third", "body");

            Assert.True(log.GetPackage(out var first));
            Assert.Equal(("first", "Simple"), (first.LogEntry.Summary, first.LogType));
            Assert.True(log.GetPackage(out var second));
            Assert.Equal("Exception", second.LogType);
            Assert.Contains("second", second.LogEntry.Summary + second.LogEntry.Body);
            Assert.True(log.GetPackage(out var third));
            Assert.Equal(("third", "body"), (third.LogEntry.Summary, third.LogEntry.Body));
            Assert.False(log.GetPackage(out _));
        }
        finally
        {
            Logger.Reset();
        }
    }

    [Fact]
    public void FilePathsAreStrippedFromEntries()
    {
        Logger.Reset();
        try
        {
            var log = new MemoryLog();
            Logger.Initialize(log);
            Logger.Log(@"failed in C:\Users\someone\AddIns\Dratanor.dll", @"saving C:\Users\someone\Documents\plan.xlsx");

            Assert.True(log.GetPackage(out var package));
            Assert.Equal(@"failed in ..\Dratanor.dll", package.LogEntry.Summary);
            Assert.Equal(@"saving ..\filename.xlsx", package.LogEntry.Body);
        }
        finally
        {
            Logger.Reset();
        }
    }

    [Fact]
    public void AFailingLogDoesNotStopTheCaller()
    {
        Logger.Reset();
        try
        {
            Logger.Initialize(new ThrowingLog());
            Logger.Log("ignored");
        }
        finally
        {
            Logger.Reset();
        }
    }

    private sealed class ThrowingLog : ILog
    {
        public void Write(LogEntryPackage package) => throw new IOException("disk full");
    }
}
