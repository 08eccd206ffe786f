namespace Dratanor.Oak.Core.Tracking
{
    /// <summary>
    /// A tracker whose data service the data service manager replaces.
    /// </summary>
    public interface IDataServiceTrackerSource
    {
    }
}
