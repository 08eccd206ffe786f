/*
 * Declares an ITextContent syntax property whose only constructor is private, so outside code
 * cannot create one.
 */
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Data.Infrastructure;

namespace Dratanor.Oak.Core.Modification.Helpers
{
    public sealed class DataProperty : ISyntaxProperty<ITextContent>
    {
        private DataProperty()
        {
        }
    }
}
