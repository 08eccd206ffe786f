namespace Dratanor.Oak.Core.DocumentModel;

/// <summary>
/// The kind of table: a plain table, a visual grid, or a financial table.
/// </summary>
public enum TableObjectKind
{
    Normal,
    VisualGrid,
    FinancialTable,
}
