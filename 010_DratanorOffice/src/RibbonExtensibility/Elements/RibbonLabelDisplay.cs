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

        // The names the ribbon's button factories give the two plain modes: a shown label...
        Show = Visible, Text = Visible, Normal = Visible, Always = Visible, Default = Visible, Label = Visible,
        LabelOnly = Visible, IconAndLabel = Visible, IconWithLabel = Visible, TextBelow = Visible, OnRight = Visible,
        SmallButtonText = Visible, LargeOnly = Visible, TakesVisibilityFromChild = Visible, DoesNotInteractWith = Visible,
        // ...and a hidden one.
        Hide = None, NoLabel = None, IconOnly = None, OffScreen = None,
    }
}
