/*
 * Which value placeholder a format holds: none, general or a pattern.
 */
namespace Dratanor.Data.TextRendering.NumberSegments;

public enum ValuePlaceholderKind {
  None = 0,
  General = 1,
  Pattern = 2
}
