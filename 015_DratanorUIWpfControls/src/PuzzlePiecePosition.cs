namespace Dratanor.UI.WpfControls
{
    /// <summary>
    /// Where a puzzle piece sits in its stack, which decides its outline.
    /// </summary>
    public enum PuzzlePiecePosition
    {
        Top,
        Middle,
        Bottom,
    }
}
