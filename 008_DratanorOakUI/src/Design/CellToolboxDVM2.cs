/*
 * Gives a derived toolbox object preset values: the bold and italic contexts are marked with false
 * and true, fill and foreground get ARGB colours with alpha 100, and font size and alignment are
 * set directly.
 */
using Dratanor.Oak.Core.Theming;
using Dratanor.Elements.Primitives;

namespace Dratanor.Oak.UI.Design
{
    public sealed class CellToolboxDVM2 : CellToolboxDVM1
    {
        public CellToolboxDVM2()
        {
            BoldProperty.Context.MarkAsNormal(false);
            ItalicProperty.Context.MarkAsNormal(true);
            FillColorProperty.Context.MarkAsNormal(ColorPointer.FromArgb(100, 200, 80, 75));
            ForegroundProperty.Context.MarkAsNormal(ColorPointer.FromArgb(100, 70, 220, 170));
            FontSizeProperty.Context.Value = 28;
            TextAlignmentProperty.Context.Alignment = HorizontalAlignment.Right;
        }
    }

}
