using Dratanor.Data.Infrastructure;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.SyntaxStructure.Properties;
using Dratanor.Oak.Core.Tables;

namespace Dratanor.Oak.Core.SyntaxStructure.Selectors;

/// <summary>
/// A <see cref="ISyntaxNodeSelector" /> that accept any node having a valid number value.
/// </summary>
public sealed class AnyNumberValueSelector : ISyntaxNodeSelector
{
	private readonly DataPointerConstraint _constraint;

	/// <summary>
	/// Initializes a new instance of the <see cref="AnyNumberValueSelector" /> class with the specified constraint.
	/// </summary>
	/// <param name="constraint">The constraint to apply.</param>
	public AnyNumberValueSelector(DataPointerConstraint constraint)
	{
		_constraint = constraint;
	}

	/// <summary>
	/// Create an <see cref="ISyntaxNodeSelector" /> from a <see cref="SeriesStructure" />.
	/// </summary>
	/// <param name="seriesStructure">The <see cref="SeriesStructure" /> to create the selector from.</param>
	/// <returns>An <see cref="ISyntaxNodeSelector" />.</returns>
	public static ISyntaxNodeSelector FromCompositeValueSource(SeriesStructure seriesStructure)
	{
		var visibleSeries = seriesStructure.VisibleSeries();
		
		// With no visible series there is no data key to constrain, so any numeric value is
		// accepted.
		if (visibleSeries.IsEmpty())
			return new AnyNumberValueSelector(DataPointerConstraint.NoConstraint);

		// One selector per visible series: a node matches if its data for any one of them is a
		// single number.
		return AnySelector.Create(visibleSeries
			.Select(s => new AnyNumberValueSelector(CreateConstraint(seriesStructure.Direction, s.DataKey))));
	}
	/// <summary>
	/// Create a <see cref="DataPointerConstraint" /> from a <see cref="DimensionDirection" /> and a <see cref="DataDimensionKey" />.
	/// </summary>
	/// <param name="direction">The <see cref="DimensionDirection" />.</param>
	/// <param name="dataKey">The <see cref="DataDimensionKey" />.</param>
	/// <returns>A <see cref="DataPointerConstraint" />.</returns>
	/// <exception cref="NotSupportedException">Throws if an unsupported value is specified for <paramref name="direction" />.</exception>
	private static DataPointerConstraint CreateConstraint(DimensionDirection direction, DataDimensionKey dataKey) => direction switch
	{
		DimensionDirection.Row => new(columnKey: null, rowKey: dataKey),
		DimensionDirection.Column => new(columnKey: dataKey, rowKey: null),
		_ => throw new NotSupportedException(),
	};

	/// <inheritdoc />
	public Boolean Accepts(ISyntaxNodePath path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyResolver propertyResolver)
	{
		// No data under the constraint means no match.
		var data = DataPointer.GetData(path, ambientContext, _constraint);
		if (data is null)
			return false;

		return data.IsSingleInline<NumberRun>(out _);
	}
}
