/*
 * Matches only the root node of a path, recognized by having no parent. The context and resolver
 * are unused.
 */
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.Modification.Contexts
{
    public sealed class RootSelector : ISyntaxNodeSelector
    {
        #region Constructors

        public RootSelector()
        {
        }

        #endregion Constructors

        #region ISyntaxNodeSelector

        public bool Accepts(ISyntaxNodePath path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyResolver propertyResolver)
        {
            // Every node below the root has a parent and is rejected.
            return !path.Parent.HasValue;
        }

        #endregion ISyntaxNodeSelector
    }
}
