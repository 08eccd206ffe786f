/*
 * Accepts text nodes (flow, paragraph, run or character annotations) that lie anywhere beneath a
 * node the wrapped selector accepts. Accepts first filters on the text annotation type. It then
 * walks upward from the node's parent through ParentAccepts, asking the wrapped selector at each
 * ancestor until one accepts or the root has been passed.
 */
using Dratanor.Foundation;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
namespace Dratanor.Oak.Core.Modification.Contexts
{
    public sealed class TextWithinSelector : ISyntaxNodeSelector
    {
        private readonly ISyntaxNodeSelector _parentSelector;
        public TextWithinSelector(ISyntaxNodeSelector parentSelector)
        {
            _parentSelector = parentSelector;
        }
        private static bool IsTextNode(ISyntaxNodePath path)
        {
            return
                path.Current.Annotation
                    is TextFlowSyntaxAnnotation
                    or TextCharacterAnnotation
                    or TextRunAnnotation
                    or TextParagraphAnnotation;
        }
        /// <summary>
        /// Recursive walk that tests the given path first, then each ancestor in turn, so the
        /// recursion depth equals the number of ancestors; it returns false once no parent remains.
        /// </summary>
        private bool ParentAccepts(ISyntaxNodePath path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyResolver propertyResolver)
        {
            if (_parentSelector.Accepts(path, ambientContext, propertyResolver))
                return true;
            if (path.Parent.HasValue)
                return ParentAccepts(path.Parent.Value, ambientContext, propertyResolver);
            return false;
        }
        public bool Accepts(ISyntaxNodePath path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyResolver propertyResolver)
        {
            if (!IsTextNode(path))
                return false;
            // Because the walk starts at the parent, the text node itself is never tested by the
            // wrapped selector. A text node at the root has no ancestor and is rejected.
            if (!path.Parent.HasValue)
                return false;
            return ParentAccepts(path.Parent.Value, ambientContext, propertyResolver);
        }
    }
}
