namespace Dratanor.Office.Primitives
{
    /// <summary>
    /// Built-in host commands that the add-in takes over; the name of each value is the command's
    /// idMso.
    /// </summary>
    public enum RepurposedCommandID
    {
        Paste,
        PasteSpecial,
        NextSlideCommand_PowerPoint,
        PreviousSlideCommand_PowerPoint,
        Undo,
        Redo
    }
}
