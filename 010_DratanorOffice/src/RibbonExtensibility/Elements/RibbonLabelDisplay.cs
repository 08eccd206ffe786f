namespace Dratanor.Office.RibbonExtensibility.Elements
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
