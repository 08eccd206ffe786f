/*
 * Holds the range address and named range written by establishing a connection.
 */
using Dratanor.Excel.Augmentation;

namespace Dratanor.Oak.Core.DataConnections.Establishment;

public sealed record EstablishConnectionResult(
    RangeAddressDefinition? RangeAddress,
    NamedRangeDefinition? NamedRange
);
