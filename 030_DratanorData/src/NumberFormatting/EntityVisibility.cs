/*
 * Byte-sized marker for whether an entity is shown or hidden.
 */
namespace Dratanor.Data.NumberFormatting;

public enum EntityVisibility : byte {
  Visible,
  Hidden
}
