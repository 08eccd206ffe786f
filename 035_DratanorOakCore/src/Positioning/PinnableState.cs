namespace Dratanor.Oak.Core.Positioning;

/// <summary>
/// Whether a floating editor can be pinned, and whether it opens pinned.
/// </summary>
public enum PinnableState
{
    NotPinnable,
    Unpinnable,
    Unpinned,
    AvailablePinned,
    CanPinOrUnpin,
    PinnableVisible
}
