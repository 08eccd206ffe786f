// Stand-in for the Grunt.CalculationEngine formula library, which no registry serves. It finds the
// cell and range references in a formula's text, in R1C1 notation (R[2]C[-1], R5C3) or A1 notation
// (B3, $B$3), each optionally behind a sheet name (Sheet1!, 'My sheet'!, or a bare ! for the linked
// data) and followed by # for a spill range; the rest of the text is kept as it stands.
using System.Collections.Immutable;
using System.Text.RegularExpressions;
using Grunt.CalculationEngine.Parser.Expressions;
using Grunt.CalculationEngine.Primitives;

namespace Grunt.CalculationEngine.Parser
{
    public enum CellReferenceStyle
    {
        ExcelA1,
        ExcelR1C1,
    }

    public static class FormulaParser
    {
        private const string Sheet = @"(?<bang>(?<sheet>'(?:[^']|'')*'|[A-Za-z_][A-Za-z0-9_.]*)?!)?";
        private const string R1C1 = @"[Rr](?:\[-?\d+\]|\d+)?[Cc](?:\[-?\d+\]|\d+)?";
        private const string A1 = @"\$?[A-Za-z]{1,3}\$?\d+";
        private const string Part = "(?:" + R1C1 + "|" + A1 + ")";

        // A reference stands alone: no name character before it, and no name character or opening
        // parenthesis after it (LOG10( is a function, not a cell).
        private static readonly Regex s_reference = new Regex(
            @"(?<![A-Za-z0-9_.$'!])" + Sheet + "(?<start>" + Part + @")(?::(?<end>" + Part + @"))?(?<spill>#)?(?![A-Za-z0-9_(\[])",
            RegexOptions.CultureInvariant);

        private static readonly Regex s_string = new Regex("\"(?:[^\"]|\"\")*\"", RegexOptions.CultureInvariant);

        /// <summary>
        /// References inside string literals are text, not references.
        /// </summary>
        public static Expression ParseFormula(this string formula, CellReferenceStyle style, CellReference origin)
        {
            var text = formula ?? string.Empty;
            var literals = s_string.Matches(text).Cast<Match>().ToList();
            var references = ImmutableArray.CreateBuilder<Expression>();

            foreach (Match match in s_reference.Matches(text))
            {
                if (literals.Any(l => match.Index >= l.Index && match.Index < l.Index + l.Length))
                    continue;

                var sheetGroup = match.Groups["sheet"];
                string sheet = null;
                if (match.Groups["bang"].Success)
                    sheet = sheetGroup.Success ? UnquoteSheet(sheetGroup.Value) : string.Empty;
                var spill = match.Groups["spill"].Success;

                if (match.Groups["end"].Success)
                {
                    references.Add(new RangeReferenceExpr(match.Index, match.Length, match.Value, sheet,
                        ReferencePart.Parse(match.Groups["start"].Value), ReferencePart.Parse(match.Groups["end"].Value), spill));
                }
                else
                {
                    references.Add(new CellReferenceExpr(match.Index, match.Length, match.Value, sheet,
                        ReferencePart.Parse(match.Groups["start"].Value), spill));
                }
            }

            return new FormulaExpression(text, references.ToImmutable());
        }

        /// <summary>
        /// A formula without references works on constants alone.
        /// </summary>
        public static bool IsConstExpr(this Expression expression)
        {
            return expression is FormulaExpression formula
                ? formula.References.IsEmpty
                : false;
        }

        private static string UnquoteSheet(string sheet)
        {
            return sheet.Length > 1 && sheet[0] == '\''
                ? sheet.Substring(1, sheet.Length - 2).Replace("''", "'")
                : sheet;
        }
    }
}

namespace Grunt.CalculationEngine.Parser.Expressions
{
    public abstract class Expression
    {
    }

    /// <summary>
    /// A whole formula: its text and the references found in it, in text order.
    /// </summary>
    public sealed class FormulaExpression : Expression
    {
        internal FormulaExpression(string text, ImmutableArray<Expression> references)
        {
            Text = text;
            References = references;
        }

        public ImmutableArray<Expression> References { get; }

        public string Text { get; }
    }

    /// <summary>
    /// One row or column coordinate of a reference: an offset from the formula's cell when relative,
    /// a one-based index when fixed.
    /// </summary>
    internal readonly struct ReferencePart
    {
        private ReferencePart(int row, bool fixedRow, int column, bool fixedColumn, bool isA1)
        {
            Row = row;
            FixedRow = fixedRow;
            Column = column;
            FixedColumn = fixedColumn;
            IsA1 = isA1;
        }

        public int Column { get; }

        public bool FixedColumn { get; }

        public bool FixedRow { get; }

        public bool IsA1 { get; }

        public int Row { get; }

        public CellReferenceType Type =>
            (FixedRow ? CellReferenceType.FixedRows : CellReferenceType.Relative) |
            (FixedColumn ? CellReferenceType.FixedColumns : CellReferenceType.Relative);

        /// <summary>
        /// An A1 reference names its cell outright; $ only marks which parts stay when it is copied.
        /// </summary>
        public CellReference Resolve(CellReference origin)
        {
            if (IsA1)
                return new CellReference(Row, Column);

            return new CellReference(FixedRow ? Row : origin.Row + Row, FixedColumn ? Column : origin.Column + Column);
        }

        /// <summary>
        /// Text that reads as R1C1 (RC1, R[2]C) is taken as R1C1, the form formulas are stored in.
        /// </summary>
        public static ReferencePart Parse(string text)
        {
            if (IsR1C1(text))
                return ParseR1C1(text);

            var fixedColumn = text[0] == '$';
            var index = fixedColumn ? 1 : 0;
            var column = 0;
            while (index < text.Length && char.IsLetter(text[index]))
                column = column * 26 + (char.ToUpperInvariant(text[index++]) - 'A' + 1);
            var fixedRow = text[index] == '$';
            var row = int.Parse(text.Substring(fixedRow ? index + 1 : index));
            return new ReferencePart(row, fixedRow, column, fixedColumn, isA1: true);
        }

        private static bool IsR1C1(string text) =>
            Regex.IsMatch(text, @"^[Rr](?:\[-?\d+\]|\d+)?[Cc](?:\[-?\d+\]|\d+)?$");

        private static ReferencePart ParseR1C1(string text)
        {
            var c = text.IndexOfAny(new[] { 'C', 'c' }, 1);
            var (row, fixedRow) = ParseOffset(text.Substring(1, c - 1));
            var (column, fixedColumn) = ParseOffset(text.Substring(c + 1));
            return new ReferencePart(row, fixedRow, column, fixedColumn, isA1: false);
        }

        private static (int Value, bool Fixed) ParseOffset(string text)
        {
            if (text.Length == 0)
                return (0, false);
            if (text[0] == '[')
                return (int.Parse(text.Substring(1, text.Length - 2)), false);
            return (int.Parse(text), true);
        }
    }

    public sealed class CellReferenceExpr : Expression
    {
        private readonly ReferencePart _part;

        internal CellReferenceExpr(int start, int length, string text, string sheet, ReferencePart part, bool spillRange)
        {
            Start = start;
            Length = length;
            Text = text;
            Sheet = sheet;
            _part = part;
            SpillRange = spillRange;
        }

        internal int Length { get; }

        /// <summary>
        /// Null when the reference names no sheet; empty for a reference into the linked data (!R1C1).
        /// </summary>
        public string Sheet { get; }

        public bool SpillRange { get; }

        internal int Start { get; }

        internal string Text { get; }

        public CellReferenceType Type => _part.Type;

        /// <summary>
        /// The reference as written in the stored formula.
        /// </summary>
        public string FormatStorage() => Text;

        public CellReference GetReference(CellReference origin) => _part.Resolve(origin);

        /// <summary>
        /// False when the reference, taken from the given cell, falls before the first row or column.
        /// </summary>
        public bool IsValid(CellReference origin)
        {
            var reference = GetReference(origin);
            return reference.Row >= 1 && reference.Column >= 1;
        }
    }

    public sealed class RangeReferenceExpr : Expression
    {
        private readonly ReferencePart _end;
        private readonly ReferencePart _start;

        internal RangeReferenceExpr(int start, int length, string text, string sheet, ReferencePart startPart, ReferencePart endPart, bool spillRange)
        {
            Start = start;
            Length = length;
            Text = text;
            Sheet = sheet;
            _start = startPart;
            _end = endPart;
            SpillRange = spillRange;
        }

        public CellReferenceType EndType => _end.Type;

        internal int Length { get; }

        public string Sheet { get; }

        public bool SpillRange { get; }

        internal int Start { get; }

        public CellReferenceType StartType => _start.Type;

        internal string Text { get; }

        public string FormatStorage() => Text;

        public CellReference GetEndCellRef(CellReference origin) => _end.Resolve(origin);

        public CellReference GetStartCellRef(CellReference origin) => _start.Resolve(origin);
    }
}

namespace Grunt.CalculationEngine.Parser.Visitors
{
    /// <summary>
    /// Rewrites a formula's references through the given functions and keeps the text between them.
    /// </summary>
    public sealed class ReferenceRewriter<TContext>
    {
        private readonly TContext _context;
        private readonly Func<CellReferenceExpr, CellReference, TContext, string> _formatCell;
        private readonly Func<RangeReferenceExpr, CellReference, TContext, string> _formatRange;

        public ReferenceRewriter(
            Func<CellReferenceExpr, CellReference, TContext, string> formatCell,
            Func<RangeReferenceExpr, CellReference, TContext, string> formatRange,
            TContext context)
        {
            _formatCell = formatCell;
            _formatRange = formatRange;
            _context = context;
        }

        public string Rewrite(Expression expression, CellReference origin, string formula)
        {
            if (expression is not FormulaExpression parsed || parsed.References.IsEmpty)
                return formula;

            var builder = new System.Text.StringBuilder();
            var position = 0;
            foreach (var reference in parsed.References)
            {
                var (start, length, replacement) = reference switch
                {
                    CellReferenceExpr cell => (cell.Start, cell.Length, _formatCell(cell, origin, _context)),
                    RangeReferenceExpr range => (range.Start, range.Length, _formatRange(range, origin, _context)),
                    _ => throw new NotSupportedException(),
                };
                builder.Append(parsed.Text, position, start - position);
                builder.Append(replacement);
                position = start + length;
            }

            builder.Append(parsed.Text, position, parsed.Text.Length - position);
            return builder.ToString();
        }
    }
}

namespace Grunt.CalculationEngine.Helpers
{
    public static class ErrorCodes
    {
        private static readonly ImmutableHashSet<string> s_codes = ImmutableHashSet.Create(
            StringComparer.OrdinalIgnoreCase,
            "#NULL!", "#DIV/0!", "#VALUE!", "#REF!", "#NAME?", "#NUM!", "#N/A", "#GETTING_DATA", "#SPILL!", "#CALC!");

        /// <summary>
        /// True for the spreadsheet error values (#REF!, #N/A, ...).
        /// </summary>
        public static bool IsErrorCode(this string text) => text != null && s_codes.Contains(text.Trim());
    }
}
