namespace Dratanor.Oak.UI.ViewModels.DataConnections
{
    /// <summary>
    /// Identifies a group of data connections shown together (those reading the same source).
    /// </summary>
    public interface IDataConnectionGroupKey
    {
    }
}
