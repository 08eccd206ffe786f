using Dratanor.Data.NumberFormatting;

namespace Dratanor.Data.Infrastructure.DataLayers;

/// <summary>
/// Encapsulates a definition for a number format that composes several formats into one.
/// </summary>
/// <param name="CompositeFormat">The format composed of many different formats.</param>
public sealed record CompositeNumberFormatDefinition(ICompositeNumberFormat CompositeFormat) : INumberFormatDefinition;
