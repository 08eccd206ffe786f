/*
 * Read-only facts gathered while parsing a number format: grouping, separators, fraction, a
 * repeated character, scale and placeholder kind.
 */
namespace Dratanor.Data.TextRendering.NumberSegments;

public interface IParsingState {
  int GroupSize { get; }
  bool HasDecimalSeparator { get; }
  bool HasGroupSeparator { get; }
  bool IsFraction { get; }
  bool HasRepeatedCharacter { get; }
  int Scale { get; }
  ValuePlaceholderKind ValueKind { get; }
}
