/*
 * Rejects every node, whatever the path or context; the shared Instance can be reused since the
 * class holds no state.
 */
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.Modification.Contexts
{
    public sealed class FalseSelector : ISyntaxNodeSelector
    {
        public static readonly FalseSelector Instance = new FalseSelector();

        public bool Accepts(ISyntaxNodePath path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyResolver propertyResolver)
        {
            return false;
        }
    }
}
