/*
 * Unit for sizes, measured in points or in characters.
 */
namespace Dratanor.Data.Primitives.Excel;

public enum MeasurementUnit {
  Point,
  Character
}
