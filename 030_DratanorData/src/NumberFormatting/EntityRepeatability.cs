/*
 * Byte-sized marker for whether an entity appears once or repeats.
 */
namespace Dratanor.Data.NumberFormatting;

public enum EntityRepeatability : byte {
  Single,
  Repeatable
}
