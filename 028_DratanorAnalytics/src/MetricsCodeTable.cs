namespace Dratanor.Analytics
{
    /// <summary>
    /// Provides all metric codes for metrics tracking
    /// </summary>
    public static class MetricsCodeTable
    {
        // Sentinel
        public const string c_valueUnknown = "Unknown";
    }
}
