/*
 * Lists kinds of data source, with None as the zero default.
 */
namespace Dratanor.Data;

public enum DataServiceType {
  None,
  Excel,
  Sql,
  Json,
  GoogleSheets
}
