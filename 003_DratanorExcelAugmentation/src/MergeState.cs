namespace Dratanor.Excel.Augmentation
{
    /// <summary>
    /// Whether the cells of a range are merged: none, all, or some of them.
    /// </summary>
    public enum MergeState
    {
        None,
        Mixed,
        Complete
    }
}
