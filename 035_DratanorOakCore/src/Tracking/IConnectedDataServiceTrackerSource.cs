namespace Dratanor.Oak.Core.Tracking
{
    /// <summary>
    /// A connected tracker whose data service the data service manager replaces.
    /// </summary>
    public interface IConnectedDataServiceTrackerSource : IDataServiceTrackerSource
    {
    }
}
