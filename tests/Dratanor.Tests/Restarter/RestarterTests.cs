/*
 * Runs the restarter as a separate dotnet process with a stubs folder first on PATH. It then
 * checks that the process exits with code zero within five seconds and that the log file named in
 * its environment holds exactly one start line with the /b argument.
 */
using System.Diagnostics;
using Xunit;

namespace Dratanor.Tests.Restarter;

public class RestarterTests
{
    [Fact]
    public void StartsPowerPointOnceWhenNoneRuns()
    {
        var log = Path.GetTempFileName();
        try
        {
            var start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "restarter", "Dratanor.PowerPoint.Restarter.dll"))
            {
                UseShellExecute = false,
            };
            // With the stubs folder ahead of the inherited PATH, a program started by name is
            // looked up there first.
            start.Environment["PATH"] = Path.Combine(RepositoryPaths.Root, "stubs") + Path.PathSeparator + Environment.GetEnvironmentVariable("PATH");
            start.Environment["POWERPNT_STANDIN_LOG"] = log;
            start.Environment["POWERPNT_STANDIN_SECONDS"] = "1";

            using var restarter = Process.Start(start)!;
            Assert.True(restarter.WaitForExit(5000), "the restarter should end at once after starting PowerPoint");
            Assert.Equal(0, restarter.ExitCode);

            // The log may be written after the restarter has exited, so the test polls every 50 ms
            // for up to five seconds before reading it.
            var deadline = DateTime.UtcNow.AddSeconds(5);
            while (File.ReadAllText(log).Length == 0 && DateTime.UtcNow < deadline)
                Thread.Sleep(50);
            Assert.Equal(new[] { "POWERPNT started with: /b" }, File.ReadAllLines(log));
        }
        finally
        {
            File.Delete(log);
        }
    }
}
