/*
 * Matches exactly the nodes whose own annotation is a text paragraph annotation. The context and
 * resolver are ignored, and ancestors and descendants are not inspected.
 */
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;

namespace Dratanor.Oak.Core.Modification.Contexts
{
    public sealed class ParagraphSelector : ISyntaxNodeSelector
    {
        #region ISyntaxNodeSelector

        public bool Accepts(ISyntaxNodePath path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyResolver propertyResolver)
        {
            return path.Current.Annotation is TextParagraphAnnotation;
        }

        #endregion ISyntaxNodeSelector
    }
}
