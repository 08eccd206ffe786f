/*
 * Whether parsed numeric text is a plain number, a currency amount or a percentage.
 */
namespace Dratanor.Data.Parsing;

public enum NumberParsingKind {
  Number,
  Currency,
  Percentage
}
