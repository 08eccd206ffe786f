using System.Collections.Immutable;
using Dratanor.Elements;
using Dratanor.Elements.Controls;
using Dratanor.Elements.Primitives;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Properties;

namespace Dratanor.Oak.Core.Modification.Renderers;

public sealed partial class TextFlowSyntaxRenderer
{
    /// <summary>
    /// Renders a text flow node: its data is expanded into paragraph, run and character nodes, whose properties give the
    /// text blocks; rotation, trimming, clipping and z-order are those of the text flow node itself.
    /// </summary>
    public TextFlow Render(ISyntaxNodePath path, ISyntaxPropertyResolver properties)
    {
        var (textPath, textProperties) = TextSyntaxRenderer.Render(path, properties);
        var blocks = ElementTextRenderer.Render(textPath, textProperties).ToImmutableArray();

        return TextFlow.Create(_textMeasurer, blocks)
            .WithRotation(properties.ResolveValue<double, RotationProperty>(path))
            .WithTextTrimming(properties.ResolveValue<TextTrimming, TextTrimmingProperty>(path))
            .WithInternalClipping(properties.ResolveValue<bool, InternalTextClippingProperty>(path))
            .WithZOrder(properties.ResolveValue<int, ZOrderProperty>(path));
    }
}
