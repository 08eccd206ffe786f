/*
 * Keeps the text measurer passed at construction in a read-only field for the renderer to use.
 */
using Dratanor.Elements;
using Dratanor.Elements.Text;
using Dratanor.Oak.Core.Elements;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.Modification.Renderers;

public sealed partial class TextFlowSyntaxRenderer
{
    private readonly ITextMeasurer _textMeasurer;
    public TextFlowSyntaxRenderer(ITextMeasurer textMeasurer)
    {
        _textMeasurer = textMeasurer;
    }
}
