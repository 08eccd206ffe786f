/*
 * Accepts a node when it or any ancestor has an annotation in the graphics filter domain, walking
 * parent by parent and returning false once the root is passed without a match.
 */
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.Modification.Contexts
{
    public sealed class GraphicsModeSelector : ISyntaxNodeSelector
    {
        public bool Accepts(ISyntaxNodePath path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyResolver propertyResolver)
        {
            while (path.Current.Annotation.Domain != FilterDomain.Graphics)
            {
                if (path.Parent.HasValue)
                {
                    path = path.Parent.Value;
                }
                else
                {
                    return false;
                }
            }

            return true;
        }
    }
}
