/*
 * Pairs a numeric size with its measurement unit, compared by value.
 */
namespace Dratanor.Data.Primitives.Excel;

public record DimensionSize(double Size, MeasurementUnit Unit);
