/*
 * Rewrites spreadsheet formulas after a sheet's rows or columns change, and can replace references
 * to another sheet with literal values. For layout changes, RewriteFormulas visits every cell of
 * the new data and stores that cell's row and column keys in a shared RewriteContext. A
 * ReferenceRewriter then calls the local formatters, which find the cell's old position, resolve
 * each reference against it and look up the referenced keys in the new layout. They write the
 * reference back relative to the new position, or #REF! when its target is gone.
 * RewriteSheetReferenceWithConstant uses ExternalReferenceToConst to inline values, and
 * CleanupSpills clears spilled cells at their new positions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Dratanor.Data.Infrastructure;
using Dratanor.Data.Infrastructure.Tabular;
using Grunt.CalculationEngine.Evaluator;
using Grunt.CalculationEngine.Helpers;
using Grunt.CalculationEngine.Parser;
using Grunt.CalculationEngine.Parser.Expressions;
using Grunt.CalculationEngine.Parser.Visitors;
using Grunt.CalculationEngine.Primitives;

namespace Dratanor.Oak.Core.CalcEngine;



public static class FormulaRewriter
{
   /// <summary>
   /// Maps between 1-based cell references and row/column keys in the old and new layouts, so a
   /// reference can follow its target cell by key rather than by position.
   /// </summary>
   private sealed class RewriteContext
   {
      public readonly ITabularDataDimension[] OldColumns;
      public readonly ITabularDataDimension[] OldRows;
      public readonly ITabularDataDimension[] NewColumns;
      public readonly ITabularDataDimension[] NewRows;
      public readonly bool ExternalRefsOnly;
      /// <summary>
      /// Mutable per-cell state: the rewrite loop sets it before each Rewrite call, and the
      /// formatters read it to find the current cell's old position.
      /// </summary>
      public CellDataKey CellKey;

      public RewriteContext(ITabularDataDimension[] oldColumns, ITabularDataDimension[] oldRows, ITabularDataDimension[] newColumns, ITabularDataDimension[] newRows, bool externalRefsOnly)
      {
         OldColumns = oldColumns;
         OldRows = oldRows;
         NewColumns = newColumns;
         NewRows = newRows;
         ExternalRefsOnly = externalRefsOnly;
      }

      /// <summary>
      /// Snapshots the dimensions into arrays so positional lookups stay stable while the new data
      /// is being modified.
      /// </summary>
      public RewriteContext(ITabularData oldData, ITabularData newData, bool externalRefsOnly)
      {
         OldColumns = oldData.Columns.ToArray();
         OldRows = oldData.Rows.ToArray();
         NewColumns = newData.Columns.ToArray();
         NewRows = newData.Rows.ToArray();
         ExternalRefsOnly = externalRefsOnly;
      }

      /// <summary>
      /// Converts the 1-based column span to 0-based indices clamped to the old layout. For
      /// example, columns 2..10 over 5 old columns yield the keys at indices 1..4, and an empty
      /// list when the span lies outside.
      /// </summary>
      public List<DataDimensionKey> GetOldColumns(CellReference start, CellReference end)
      {
         List<DataDimensionKey> result = new();
         int startColumn = Math.Max(start.Column - 1, 0), endColumn = Math.Min(end.Column - 1, OldColumns.Length - 1);
         for (int currentColumn = startColumn; currentColumn <= endColumn; currentColumn++)
            result.Add(OldColumns[currentColumn].TabularKey);
         return result;
      }

      public List<DataDimensionKey> GetOldRows(CellReference start, CellReference end)
      {
         List<DataDimensionKey> result = new();
         int startRow = Math.Max(start.Row - 1, 0), endRow = Math.Min(end.Row - 1, OldRows.Length - 1);
         for (int currentRow = startRow; currentRow <= endRow; currentRow++)
            result.Add(OldRows[currentRow].TabularKey);
         return result;
      }

      /// <summary>
      /// Finds the new bounding cells of an old rectangle. Start is the first surviving key pair
      /// met, scanning by column and then by row, and end is the last one. Returns false when none
      /// of the cells survive, which callers turn into #REF!.
      /// </summary>
      public bool TryGetNewRange(List<DataDimensionKey> columns, List<DataDimensionKey> rows, out CellReference start, out CellReference end)
      {
         start = default;
         end = default;
         bool startSet = false;
         int startingRow = 0;
         foreach (var column in columns)
            for (int i = startingRow; i < rows.Count; i++)
            {
               var row = rows[i];
               if (TryGetNewCellRef(new CellDataKey(column, row), out var newCellRef))
               {
                  // Later columns resume from the row of the last match, so rows before it are not
                  // searched again.
                  startingRow = i;
                  end = newCellRef;
                  if (!startSet)
                  {
                     start = newCellRef;
                     startSet = true;
                  }
               }
            }
         return startSet;
      }



      /// <summary>
      /// Translates a 1-based position in the old layout into keys, failing outside the old bounds.
      /// </summary>
      public bool TryGetOldKey(int row, int column, out CellDataKey oldRef)
      {
         if ((row < 1) || (column < 1) || (row > OldRows.Length) || (column > OldColumns.Length))
         {
            oldRef = default;
            return false;
         }
         var oldRow = OldRows[row - 1].TabularKey;
         var oldColumn = OldColumns[column - 1].TabularKey;
         oldRef = new CellDataKey(oldColumn, oldRow);
         return true;
      }


      /// <summary>
      /// Linear search over old columns, then rows, by key equality, returning a 1-based reference;
      /// the cost grows with columns times rows.
      /// </summary>
      public bool TryGetOldCellRef(CellDataKey cellKey, out CellReference oldRef)
      {
         for (int columnIndex = 0; columnIndex < OldColumns.Length; columnIndex++)
         {
            var oldColumn = OldColumns[columnIndex].TabularKey;
            if (cellKey.ColumnKey.Equals(oldColumn))
               for (int rowIndex = 0; rowIndex < OldRows.Length; rowIndex++)
               {
                  var oldRow = OldRows[rowIndex].TabularKey;
                  if (cellKey.RowKey.Equals(oldRow))
                  {
                     oldRef = new CellReference(rowIndex + 1, columnIndex + 1);
                     return true;
                  }
               }
         }
         oldRef = default;
         return false;
      }

      /// <summary>
      /// Same search as TryGetOldCellRef, but against the new layout; it fails when the row or
      /// column key was removed.
      /// </summary>
      public bool TryGetNewCellRef(CellDataKey cellKey, out CellReference newRef)
      {
         for (int columnIndex = 0; columnIndex < NewColumns.Length; columnIndex++)
         {
            var newColumn = NewColumns[columnIndex].TabularKey;
            if (cellKey.ColumnKey.Equals(newColumn))
               for (int rowIndex = 0; rowIndex < NewRows.Length; rowIndex++)
               {
                  var newRow = NewRows[rowIndex].TabularKey;
                  if (cellKey.RowKey.Equals(newRow))
                  {
                     newRef = new CellReference(rowIndex + 1, columnIndex + 1);
                     return true;
                  }
               }
         }
         newRef = default;
         return false;
      }
   }

   /// <summary>
   /// Error text written in place of a reference that no longer resolves.
   /// </summary>
   private const string c_ref = "#REF!";

   /// <summary>
   /// Walks every formula cell and inlines values from sheetData for references to sheetName. Cells
   /// are read from the unchanged input while writes accumulate in result through SetCell.
   /// </summary>
   public static ITabularData RewriteSheetReferenceWithConstant(ITabularData data, string sheetName, ITabularData sheetData)
   {
      ReferenceRewriter<ConstantContext> refRewriter = ExternalReferenceToConst(sheetName, sheetData);
      ITabularData result = data;
      for (int r = 0; r < data.RowCount; r++)
         for (int c = 0; c < data.ColumnCount; c++)
         {
            var cell = data.GetCell(r, c);
            if (cell.Formula is { } formula)
            {
               var origin = new CellReference(r + 1, c + 1,null);
               var expr = formula.ParseFormula(CellReferenceStyle.ExcelA1, origin);
               string newFormula = refRewriter.Rewrite(expr, origin, formula);
               if (newFormula!=formula)
               {
                  // When no reference is left and the formula reduces to a constant expression,
                  // the formula is removed from the cell.
                  if (newFormula.ParseFormula(CellReferenceStyle.ExcelA1, origin).IsConstExpr())
                     newFormula = null;
                  result = result.SetCell(r, c, cell.WithFormula(newFormula));
               }
            }
         }
      return result;
   }

   public static ReferenceRewriter<ConstantContext> ExternalReferenceToConst(string sheetName, ITabularData dataSource)
   {

      // References to other sheets keep their stored text, invalid references become #REF!, and a
      // same-sheet cell becomes its constant.
      static string FormatCell(CellReferenceExpr x, CellReference cell, ConstantContext ctx)
      {
         if (!x.IsValid(cell))
            return c_ref;
         if (x.Sheet != ctx.sheetName) return x.FormatStorage();
         var y = x.GetReference(cell);
         return CreateConstantForCell(y.Row, y.Column, ctx);
      }

      // Builds an array literal, with commas between columns and semicolons between rows; a 2x2
      // range yields {a, b; c, d}.
      static string FormatRange(RangeReferenceExpr x, CellReference cell, ConstantContext ctx)
      {
         if (x.Sheet != ctx.sheetName) return x.FormatStorage();
         var yStart = x.GetStartCellRef(cell);
         var yEnd = x.GetEndCellRef(cell);
         StringBuilder sb = new StringBuilder();
         sb.Append('{');
         for (int r = yStart.Row; r <= yEnd.Row; r++)
         {
            for (int c = yStart.Column; c <= yEnd.Column; c++)
            {
               sb.Append(CreateConstantForCell(r, c, ctx));
               if (c < yEnd.Column)
                  sb.Append(", ");
            }
            if (r < yEnd.Row)
               sb.Append("; ");
         }
         sb.Append('}');
         return sb.ToString();
      }

      ConstantContext ctx = new(sheetName, dataSource);
      return new(FormatCell, FormatRange, ctx);
   }


   /// <summary>
   /// Row and column are 1-based. Out-of-range cells give #REF! and empty cells give BLANK.
   /// Boolean, number, text and date runs map to TRUE/FALSE, an invariant-culture number, a quoted
   /// string and a DATEVALUE call; anything else is quoted as plain text.
   /// </summary>
   private static string CreateConstantForCell(int row, int column, ConstantContext ctx)
   {
      if (row < 1 || row > ctx.DataSource.RowCount || column < 1 || column > ctx.DataSource.ColumnCount)
         return c_ref;
      var dataCell = ctx.DataSource.GetCell(row - 1, column - 1);
      if (dataCell.IsEmpty)
         return "BLANK";
      dataCell.Content.IsSingleInline(out var inline);
      return inline switch
      {
         BooleanRun b => b.State ? "TRUE" : "FALSE",
         NumberRun d => FormattableString.Invariant($"{d.Number.Value}"),
         TextRun t => QuoteExpressionOrError(t.Text),
         DateTimeRun dt => FormattableString.Invariant($"DATEVALUE(\"{dt.DateTime.Value:yyyy-MM-dd}\")"),
         _ => QuoteExpressionOrError(dataCell.Content.ToPlainText())
      };
   }

   /// <summary>
   /// Error codes pass through unquoted. Other text is wrapped in quotes with its inner quotes
   /// doubled, so He said "hi" becomes "He said ""hi""".
   /// </summary>
   internal static string QuoteExpressionOrError(string plainText)
   {
      if (plainText.IsErrorCode())
         return plainText;
      else return $"\"{plainText.Replace("\"", "\"\"")}\"";
   }

   public static IStructuredTabluarData RewriteFormulas(IStructuredTabluarData newData,
      ITabularData oldData, bool externalRefsOnly = false)
   {
      // The reference is resolved against the cell's old position, because the stored relative
      // offsets were written for that position.
      string FormatCell(CellReferenceExpr expr, CellReference newOrigin, RewriteContext context)
      {
         if (!context.TryGetOldCellRef(context.CellKey, out var oldOrigin))
            return expr.FormatStorage(); // something went badly wrong
         CellReference oldTarget = expr.GetReference(oldOrigin);
         // References to another sheet are not remapped. Their old target is written again
         // relative to the new origin, so a moved formula still points at the same cell.
         if (expr.Sheet != null)
            return FormatRefWithType(expr.Type, oldTarget, newOrigin, expr.SpillRange, expr.Sheet);

         if (context.ExternalRefsOnly)
            return expr.FormatStorage();

         if (!context.TryGetOldKey(oldTarget.Row, oldTarget.Column, out var oldKey))
            return expr.FormatStorage(); // something went badly wrong
         // The target's row or column was removed from the new layout.
         if (!context.TryGetNewCellRef(oldKey, out var newTarget))
            return c_ref;
         return FormatRefWithType(expr.Type, newTarget, newOrigin, expr.SpillRange);
      }

      // Same flow as FormatCell, applied to both corners of a range; the spill mark goes only on
      // the end part.
      string FormatRange(RangeReferenceExpr expr, CellReference newOrigin, RewriteContext context)
      {
         if (!context.TryGetOldCellRef(context.CellKey, out var oldOrigin))
            return expr.FormatStorage(); // something went badly wrong
         CellReference oldStart = expr.GetStartCellRef(oldOrigin), oldEnd = expr.GetEndCellRef(oldOrigin);
         if (expr.Sheet != null)
            // Sheetname specified, use global reference
            return FormatRefWithType(expr.StartType, oldStart, newOrigin, false, expr.Sheet) + ":" +
                   FormatRefWithType(expr.EndType, oldEnd, newOrigin, expr.SpillRange);

         if (context.ExternalRefsOnly)
            return expr.FormatStorage();

         if (!context.TryGetOldKey(oldStart.Row, oldStart.Column, out var startKey))
            return expr.FormatStorage(); // something went badly wrong
         if (!context.TryGetOldKey(oldEnd.Row, oldEnd.Column, out var endKey))
            return expr.FormatStorage(); // something went badly wrong
         // The full rectangle is collected so that, if a corner row or column was deleted, the
         // range shrinks to the cells that remain instead of becoming #REF!.
         var oldColumns = context.GetOldColumns(oldStart, oldEnd);
         var oldRows = context.GetOldRows(oldStart, oldEnd);
         if (!context.TryGetNewRange(oldColumns, oldRows, out var newStart, out var newEnd))
            return c_ref;
         return FormatRefWithType(expr.StartType, newStart, newOrigin) + ":" +
                FormatRefWithType(expr.EndType, newEnd, newOrigin, expr.SpillRange);
      }

      var context = new RewriteContext(oldData, newData, externalRefsOnly);
      var refRewriter = new ReferenceRewriter<RewriteContext>(FormatCell, FormatRange, context);
      return RewriteFormulas(newData, context, refRewriter);
   }

   /// <summary>
   /// Visits columns, then rows, of the new layout. Origins are 1-based while GetCell and SetCell
   /// use 0-based indices.
   /// </summary>
   private static IStructuredTabluarData RewriteFormulas(IStructuredTabluarData data, RewriteContext context, ReferenceRewriter<RewriteContext> rewriter)
   {
      int colIndex = 0;
      foreach (var column in data.Columns)
      {
         int rowIdx = 0;
         foreach (var row in data.Rows)
         {
            var origin = new CellReference(rowIdx + 1, colIndex + 1);
            // Must be set before Rewrite, since the formatters use it to find this cell's old
            // position.
            context.CellKey = new CellDataKey(column.TabularKey, row.TabularKey);
            if (data.GetDataOriginExcludingOverrides(rowIdx, colIndex) == DataOrigin.Spill)
            {// Spill areas shouldn't have formulas
                rowIdx++;
               continue;
            }
               var cell = data.GetCell(rowIdx, colIndex);
            if (cell.Formula == null)
            {
               rowIdx++;
               continue;// skip cells with data and no edition on the formula
            }
            var expr = cell.Formula.ParseFormula(CellReferenceStyle.ExcelA1, origin);
            string newFormula = rewriter.Rewrite(expr, origin, cell.Formula);
            // The data is replaced only when the text changed, which avoids needless copies.
            if (newFormula != cell.Formula)
               data = (IStructuredTabluarData)data.SetCell(rowIdx, colIndex,
                  cell.WithFormula(newFormula));
            rowIdx++;
         }
         colIndex++;
      }
      return data;
   }

   /// <summary>
   /// Clears the spilled cells of each area, except its origin, at the positions they now occupy. A
   /// spill area of 2x2 starting at (2,3) clears the cells that were at (2,4), (3,3) and (3,4),
   /// wherever they now sit.
   /// </summary>
   public static ITabularData CleanupSpills(ITabularData newData, ITabularData oldData,
      IEnumerable<SpreadsheetEvaluationContext.SpillArea> spillAreas)
   {
      var context = new RewriteContext(oldData, newData, false);
      foreach (SpreadsheetEvaluationContext.SpillArea spillArea in spillAreas)
      {
         var start = spillArea.Key;
         for (int row = 0; row < spillArea.Rows; row++)
            for (int column = 0; column < spillArea.Columns; column++)
            {
               if (row == 0 && column == 0)
                  continue; // this is not spilled, is origin
               // Cells whose old position or key no longer exists are skipped.
               if (context.TryGetOldKey(start.Row + row, start.Column + column, out var oldKey) &&
                   context.TryGetNewCellRef(oldKey, out var newRef))
               {
                  // The clear is written where the cell now sits in the new layout. References
                  // are 1-based while GetCell and SetCell take 0-based indices.
                  var cell = newData.GetCell(newRef.Row - 1, newRef.Column - 1);
                  // The cell is written only when it is not already empty text.
                  if (!Text.Empty.IsDataEqual(cell.Content, ContentConfig.All))
                     newData = newData.SetCell(newRef.Row - 1, newRef.Column - 1, cell.WithContent(Text.Empty));
               }
            }
      }
      return newData;
   }

   /// <summary>
   /// Fixed axes keep the absolute coordinate and the others become offsets from the origin. For
   /// example, target (5,3) from origin (2,1) with no fixed flags gives row 3, column 2. "#" marks
   /// a spill range, and a sheet name is prefixed with "!".
   /// </summary>
   internal static string FormatRefWithType(CellReferenceType type, CellReference newTarget, CellReference newOrigin,
      bool spillRange = false, string? sheetName = null)
   {
      bool fixedRows = type.HasFlag(CellReferenceType.FixedRows), fixedColumns = type.HasFlag(CellReferenceType.FixedColumns);
      string formatted = (fixedRows, fixedColumns) switch
      {
         (true, true) => AddressTransformer.FormatR1C1(type, newTarget.Row, newTarget.Column),
         (true, false) => AddressTransformer.FormatR1C1(type, newTarget.Row, newTarget.Column - newOrigin.Column),
         (false, true) => AddressTransformer.FormatR1C1(type, newTarget.Row - newOrigin.Row, newTarget.Column),
         (false, false) => AddressTransformer.FormatR1C1(type, newTarget.Row - newOrigin.Row, newTarget.Column - newOrigin.Column),
      };
      string spillMark = spillRange ? "#" : "";
      if (sheetName == null)
         return $"{formatted}{spillMark}";
      return $"{sheetName}!{formatted}{spillMark}";
   }
}
