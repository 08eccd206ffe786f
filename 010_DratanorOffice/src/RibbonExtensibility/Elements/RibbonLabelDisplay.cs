namespace Dratanor.Office.Extensibility.Elements
{
    public enum RibbonLabelDisplay
    {
        /// <summary>
        /// None and Visible, plus four spacing widths.
        /// </summary>
        None,
        Visible,
        SpaceNarrow,
        SpaceNormal,
        SpaceWide,
        SpaceExtraWide,
    }
}
