using Dratanor.Oak.Core.SyntaxStructure.Annotations;

namespace Dratanor.Oak.Core.SyntaxStructure.Selectors;

/// <summary>
/// A selector that matches nodes at alternating positions within cells.
/// Can alternate by rows, columns, or cells with configurable cycle and offset.
/// </summary>
public sealed class AlternatingSelector : ISyntaxNodeSelector
{
	private readonly Int32 _cycle;
	private readonly AlternationMode _mode;
	private readonly Int32 _offset;

	/// <summary>
	/// Initializes a new instance of the <see cref="AlternatingSelector" /> class.
	/// </summary>
	/// <param name="mode">The alternation mode.</param>
	/// <param name="offset">The offset within the cycle (0 up to cycle - 1).</param>
	/// <param name="cycle">The cycle length (must be &gt;= 2).</param>
	/// <exception cref="ArgumentOutOfRangeException">
	/// Thrown when <paramref name="cycle" /> is less than 2, <paramref name="offset" /> is less than 0, or <paramref name="offset" /> is greater than or equal to <paramref name="cycle" />.
	/// </exception>
	public AlternatingSelector(AlternationMode mode, Int32 offset = 0, Int32 cycle = 2)
	{
		// A cycle of 1 would match every node, and 0 would divide by zero in the modulo below.
		if (cycle < 2)
			throw new ArgumentOutOfRangeException(nameof(cycle), "Must be 2 or higher");

		if (offset < 0)
			throw new ArgumentOutOfRangeException(nameof(offset), "Cannot be lower than 0");
		// The offset must be a possible remainder; otherwise nothing would ever match.
		if (offset >= cycle)
			throw new ArgumentOutOfRangeException(nameof(offset), "Cannot be higher that cycle");

		_mode = mode;
		_offset = offset;
		_cycle = cycle;
	}

	/// <inheritdoc />
	public Boolean Accepts(ISyntaxNodePath path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyResolver propertyResolver)
	{
		// Uses the closest cell on the path, so content nested inside a cell alternates with that
		// cell.
		var cell = path.GetClosestAnnotationOfType<CellSyntaxAnnotation>();
		if (cell is null) return false;

		var c = cell;
		return _mode switch
		{
			AlternationMode.Rows => c.RowIndex % _cycle == _offset,
			AlternationMode.Cols => c.ColumnIndex % _cycle == _offset,
			AlternationMode.Cells => (c.ColumnIndex + c.RowIndex) % _cycle == _offset,
			_ => throw new InvalidOperationException("_mode is not supported.")
		};
	}
}
