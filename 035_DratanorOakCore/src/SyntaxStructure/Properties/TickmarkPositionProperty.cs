/*
 * Syntax property key for TickmarkPosition values; the private constructor stops other
 * instantiation.
 */
using Dratanor.Oak.Core.Enums;

namespace Dratanor.Oak.Core.SyntaxStructure.Properties;

public sealed class TickmarkPositionProperty : ISyntaxProperty<TickmarkPosition>
{
    TickmarkPositionProperty() { }
}
