/*
 * Whether a date separator segment is absent or present once.
 */
namespace Dratanor.Data.TextRendering.DateTime;

public enum DateSeparatorSegmentKind {
  None,
  Single
}
