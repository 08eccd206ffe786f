using System;

namespace Dratanor.Data.Infrastructure.DataLayers;

/// <summary>
/// Encapsulates a definition for a number format.
/// </summary>
/// <param name="Pattern">The pattern that defines the format.</param>
public sealed record NumberInvariantFormatDefinition(String Pattern) : INumberFormatDefinition;
