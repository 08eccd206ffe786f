/*
 * Text frame settings: autosize, horizontal and vertical anchors, four float margins and word wrap
 * are settable. The text range is read-only, and content is replaced through SetText with a
 * ComplexText.
 */
using Dratanor.Office;
using Dratanor.Office.Augmentation;

namespace Dratanor.PowerPoint.Augmentation
{
    public interface ITextFrame2
    {
        AutoSize AutoSize { get; set; }
        HorizontalAnchor HorizontalAnchor { get; set; }
        float MarginBottom { get; set; }
        float MarginLeft { get; set; }
        float MarginRight { get; set; }
        float MarginTop { get; set; }
        ITextRange TextRange { get; }
        VerticalAnchor VerticalAnchor { get; set; }
        bool WordWrap { get; set; }

        void SetText(ComplexText text);
    }
}
