/*
 * A named option that pairs an id and a display name with a decimal symbol string.
 */
using Dratanor.Library.Serializable.References;

namespace Dratanor.Oak.Core.OptionProviders;

public record DecimalSymbolDefinition(Key Id, string Name, string DecimalSymbol);
