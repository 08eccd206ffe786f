/*
 * Paragraph alignments whose values match Office's alignment integers, so casting to or from the
 * interop value keeps its meaning, and -2 reports a mixed selection.
 */
namespace Dratanor.Office.Augmentation
{
    public enum ParagraphAlignment
    {
        AlignMixed = -2,  // MsoTriState.msoTriStateMixed
        AlignLeft = 1,  // msoAlignLeft
        AlignCenter = 2,  // msoAlignCenter
        AlignRight = 3,  // msoAlignRight
        AlignJustify = 4,  // msoAlignJustify
        AlignDistribute = 5,  // msoAlignDistribute
        AlignThaiDistribute = 6,  // msoAlignThaiDistribute
        AlignJustifyLow = 7  // msoAlignJustifyLow
    }
}
