using System;

namespace Dratanor.Data.Infrastructure.DataLayers;

/// <summary>
/// Encapsulates a definition for a date-time number format.
/// </summary>
/// <param name="Pattern">The date-time pattern that defines the format.</param>
public sealed record DateTimeFormatDefinition(String Pattern) : INumberFormatDefinition;
