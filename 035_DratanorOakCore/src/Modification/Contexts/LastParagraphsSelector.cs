/*
 * Accepts a node inside one of the last N paragraphs of its container, N being the number given at
 * construction, by comparing the paragraph's Index with the parent's child count.
 */
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;

namespace Dratanor.Oak.Core.Modification.Contexts
{
    public sealed class LastParagraphsSelector : ISyntaxNodeSelector
    {
        private readonly int _number;

        public LastParagraphsSelector(int number)
        {
            _number = number;
        }

        public bool Accepts(ISyntaxNodePath path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyResolver propertyResolver)
        {
            var paragraphPath = path.GetClosest<TextParagraphAnnotation>();
            if (!paragraphPath.HasValue)
            {
                return false;
            }

            if(!paragraphPath.Value.Parent.HasValue)
            {
                return false;
            }

            var parent = paragraphPath.Value.Parent.Value.Current;

            var index = ((TextParagraphAnnotation)paragraphPath.Value.Current.Annotation).Index;
            // Example: with 5 children and N of 2 the threshold is 3, so indexes 3 and 4 pass; N
            // of 0 sets the threshold to the child count.
            return index >= (parent.Children.Count - _number);
        }
    }
}
