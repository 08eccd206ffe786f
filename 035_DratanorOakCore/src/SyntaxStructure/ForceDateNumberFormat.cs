/*
 * Immutable number format that carries a fixed invariant date format.
 */
using Dratanor.Data.Infrastructure.Primitives;

namespace Dratanor.Oak.Core.SyntaxStructure;

public sealed record ForceDateNumberFormat(DateTimeInvariantFormat DateFormat) : INumberFormat { }
