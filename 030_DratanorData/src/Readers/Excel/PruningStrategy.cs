/*
 * How blanks are pruned: not at all, by stopping at the first one, or by skipping all of them.
 */
namespace Dratanor.Data.Readers.Excel;

public enum PruningStrategy {
  None,
  StopAtFirstBlank,
  SkipAllBlanks
}
