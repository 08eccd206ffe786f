/*
 * Byte-sized marker telling decoration apart from a value placeholder.
 */
namespace Dratanor.Data.NumberFormatting;

public enum EntityKind : byte {
  Decoration,
  ValuePlaceholder
}
