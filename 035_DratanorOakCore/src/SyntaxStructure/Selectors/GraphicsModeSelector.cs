/*
 * Accepts a node when it or any ancestor carries an annotation in the graphics filter domain. It
 * walks up through parents, and reaching the root without one rejects.
 */
using Dratanor.Oak.Core.Filtering;

namespace Dratanor.Oak.Core.SyntaxStructure.Selectors;

public sealed class GraphicsModeSelector : ISyntaxNodeSelector
{
    public bool Accepts(ISyntaxNodePath path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyResolver propertyResolver)
    {
        while (path.Current.Annotation.Domain != FilterDomain.Graphics)
        {
            if (path.Parent is { } parent)
                path = parent;
            else
                return false;
        }

        return true;
    }
}
