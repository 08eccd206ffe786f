/*
 * Chooses columns or rows; the Description attributes carry display names.
 */
using System.ComponentModel;

namespace Dratanor.Data;

public enum DataDirection {
  [Description("Columns")]
  Columns,
  [Description("Rows")]
  Rows
}
