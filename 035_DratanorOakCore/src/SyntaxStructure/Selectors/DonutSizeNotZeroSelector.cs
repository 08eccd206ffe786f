/*
 * Accepts a node under a pie plot when at least one direct child of the closest pie plot resolves
 * a width, from every property origin, whose length is above zero.
 */
using System.Linq;

using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Properties;

namespace Dratanor.Oak.Core.SyntaxStructure.Selectors;

public class DonutSizeNotZeroSelector : ISyntaxNodeSelector
{
    public bool Accepts(
        ISyntaxNodePath nodePath,
        ISyntaxAmbientContext ambientContext,
        ISyntaxPropertyResolver propertyResolver)
    {
        var piePlotNode = nodePath.GetClosest<PiePlotSyntaxAnnotation>();
        // Nodes outside any pie plot are rejected.
        if (piePlotNode == null) return false;

        // determine if any child has a width greater than zero
        var children = piePlotNode.GetDirectDescendents();
        // Any stops at the first positive width; a pie plot with no children, or only widths of
        // zero or less, yields false.
        var connectedLabelLines =
            children
                .Select(e => propertyResolver.ResolvePropertyValue<ModableLength, WidthProperty>(e, PropertyOrigin.Everything))
                .Any(x => x.Value.Length > 0);

        return connectedLabelLines;
    }
}
