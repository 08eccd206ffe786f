namespace Dratanor.Office
{
    /// <summary>
    /// Fetches one native item of a collection when asked.
    /// </summary>
    public interface IComSnapshotCollectionItemGetter<TNative>
    {
        TNative Get();
    }
}
