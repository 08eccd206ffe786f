namespace Dratanor.PowerPoint.Restarter
{
    class Program
    {
        static void Main(string[] args)
        {
            // At most 100 checks about 100 ms apart, roughly ten seconds of watching.
            for (var iteration = 0; iteration < 100; iteration++)
            {
                if (TryToRestartPowerPoint())
                {
                    // We have restarted PowerPoint, so don't keep hounding this poor thing.
                    break;
                }
                // Snooze for a bit.
                System.Threading.Thread.Sleep(100);
            }
        }

        private static bool TryToRestartPowerPoint()
        {
            // An empty match means no instance is running; only then is one launched with /b, and
            // true ends the retry loop.
            if(System.Diagnostics.Process.GetProcessesByName("POWERPNT").Length == 0)
            {
                System.Diagnostics.Process.Start("POWERPNT", "/b");
                return true;
            }

            return false;
        }
    }
}
