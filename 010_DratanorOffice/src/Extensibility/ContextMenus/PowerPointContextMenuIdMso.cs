namespace Dratanor.Office.Extensibility.ContextMenus
{
    /// <summary>
    /// The built-in PowerPoint context menus that the add-in extends.
    /// </summary>
    public enum PowerPointContextMenuIdMso
    {
        Slide,
        SlideThumbnail,
        SlideSorterThumbnail,
        Chart
    }
}
