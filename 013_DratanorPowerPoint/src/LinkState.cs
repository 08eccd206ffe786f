namespace Dratanor.PowerPoint
{
    /// <summary>
    /// How an OLE object relates to its source file.
    /// </summary>
    public enum LinkState
    {
        /// <summary>
        /// Embed the file in the specified OLE object.
        /// </summary>
        EmbedInDocument = 0,
        /// <summary>
        /// Link the specified OLE object to the file but don't save the file with the PowerPoint presentation.
        /// </summary>
        LinkToFile = 1,
        /// <summary>
        /// Link the specified OLE object to the file and save the file with the PowerPoint presentation.
        /// </summary>
        LinkToFileAndSaveWithDocument = 2,
    }
}
