
/*
 * Property key for pattern values; the private constructor blocks instantiation from other types.
 */
namespace Dratanor.Oak.Core.SyntaxStructure
{
    public sealed class PatternProperty : ISyntaxProperty<IPattern>
    {
        private PatternProperty()
        {

        }
    }
}
