/*
 * Fixed timing for synchronization: first tick after 150 ms, then every 50 ms, and 40 ticks
 * skipped after a failure.
 */
using System;

namespace Dratanor.PowerPoint.Augmentation.Services
{
    public static class ServiceConfiguration
    {
        public const int SkipTicksOnUnhandledException = 40;
        public static readonly TimeSpan InitialDelay = TimeSpan.FromMilliseconds(150);
        public static readonly TimeSpan SyncPeriod = TimeSpan.FromMilliseconds(50);
    }
}
