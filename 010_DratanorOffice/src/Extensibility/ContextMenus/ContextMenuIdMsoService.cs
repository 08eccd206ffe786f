namespace Dratanor.Office.Extensibility.ContextMenus
{
    /// <summary>
    /// Maps a context menu to the idMso that the host knows it by; null for a value it has no id for.
    /// </summary>
    public static class ContextMenuIdMsoService
    {
        public static string From(PowerPointContextMenuIdMso idMso)
        {
            switch (idMso)
            {
                case PowerPointContextMenuIdMso.Slide:
                    return "ContextMenuFrame";
                case PowerPointContextMenuIdMso.SlideThumbnail:
                    return "ContextMenuThumbnail";
                case PowerPointContextMenuIdMso.SlideSorterThumbnail:
                    return "ContextMenuSlideSorter";
                case PowerPointContextMenuIdMso.Chart:
                    return "ContextMenuChartArea";
                default:
                    return null;
            }
        }
    }
}
