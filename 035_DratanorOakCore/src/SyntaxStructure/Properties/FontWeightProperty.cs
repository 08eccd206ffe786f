/*
 * Syntax property key for FontWeight values; the private constructor stops other instantiation.
 */
using Dratanor.Library.Serializable.Typography;

namespace Dratanor.Oak.Core.SyntaxStructure.Properties;

public sealed class FontWeightProperty : ISyntaxProperty<FontWeight>
{
    FontWeightProperty() { }
}
