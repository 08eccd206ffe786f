namespace Dratanor.Analytics
{
    /// <summary>
    /// The data of one metrics event, as posted to an <see cref="IMetricsTracker"/>.
    /// </summary>
    public interface IMetricsData
    {
    }
}
