/*
 * Accepts nodes inside the first few paragraphs of a text, comparing the closest paragraph
 * annotation's index with the highest allowed index.
 */
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;

namespace Dratanor.Oak.Core.Modification.Contexts
{
    public sealed class FirstParagraphsSelector : ISyntaxNodeSelector
    {
        private readonly int _highestIndex;

        public FirstParagraphsSelector(int number)
        {
            // Number 3 gives highest index 2 and accepts paragraphs 0, 1 and 2.
            _highestIndex = (number - 1);
        }

        public bool Accepts(ISyntaxNodePath path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyResolver propertyResolver)
        {
            var annotation = path.GetClosestAnnotationOfType<TextParagraphAnnotation>();

            if (!annotation.HasValue)
                return false;

            return annotation.Value.Index <= _highestIndex;
        }
    }
}
