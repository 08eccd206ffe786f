/*
 * A named option, with a short name, that ties a negative-number display mode to an id.
 */
using Dratanor.Data.NumberFormatting;
using Dratanor.Library.Serializable.References;

namespace Dratanor.Oak.Core.OptionProviders;

public record NegativeDisplayDefinition(Key Id, string Name, string ShortName, NegativeDisplayMode Mode);
