/*
 * A named option, with a short name, that ties an integer magnitude to an id.
 */
using Dratanor.Library.Serializable.References;

namespace Dratanor.Oak.Core.OptionProviders;

public record MagnitudeDefinition(Key Id, string Name, string ShortName, int Magnitude);
