/*
 * A sealed ISyntaxProperty of TextTrimming with a private constructor, so it cannot be created
 * from outside the class.
 */
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Elements.Primitives;

namespace Dratanor.Oak.Core.Modification.Contexts
{
    public sealed class TextTrimmingProperty : ISyntaxProperty<TextTrimming>
    {
        private TextTrimmingProperty()
        {
        }
    }
}
