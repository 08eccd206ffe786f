/*
 * Vertical text anchors whose values match Office's anchor integers, so casting to or from the
 * interop value keeps its meaning, and -2 reports a mixed selection.
 */
namespace Dratanor.Office.Augmentation
{
    public enum VerticalAnchor
    {
        VerticalAnchorMixed = -2, // MsoTriState.msoTriStateMixed
        AnchorTop = 1, // MsoVerticalAnchor.msoAnchorTop
        AnchorTopBaseline = 2, // MsoVerticalAnchor.msoAnchorTopBaseline
        AnchorMiddle = 3, // MsoVerticalAnchor.msoAnchorMiddle
        AnchorBottom = 4, // MsoVerticalAnchor.msoAnchorBottom
        AnchorBottomBaseLine = 5  // MsoVerticalAnchor.msoAnchorBottomBaseline
    }
}
