/*
 * Syntax property key for ModableLength values; the private constructor stops other instantiation.
 */
using Dratanor.Oak.Core.Modification;

namespace Dratanor.Oak.Core.SyntaxStructure.Properties;

public sealed class HeightProperty : ISyntaxProperty<ModableLength>
{
    HeightProperty() { }
}
