using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;

namespace Dratanor.Oak.Core.SyntaxStructure.Selectors;

public sealed class NumberValueSelector : ISyntaxNodeSelector
{
	private readonly DataPointerConstraint _constraint;
	private readonly NumberValueFilterOperator _operator;
	private readonly double _value;

	public NumberValueSelector(NumberValueFilterOperator @operator, double value, DataPointerConstraint constraint)
	{
		_operator = @operator;
		_value = value;
		_constraint = constraint;
	}

	bool Accepts(double comparand, double value)
		=> _operator.Matches(comparand, value);

	/// <summary>
	/// Selects path if all entryses have constraint satisfied.
	/// If it has none of constraint type is must return false.
	/// </summary>
	public bool Accepts(ISyntaxNodePath path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyResolver properties)
	{
		// The data found through the constraint decides the match. Only number runs are compared;
		// text runs in the same data are ignored.
		var data = properties.GetDataValue(path, _constraint);
		// Data without any number run never matches, whatever the operator.
		if (!data.HasInlinesOfType<NumberRun>(out var numberRuns))
		{
			return false;
		}

		// Every number run must satisfy the operator against the configured value; with values 3
		// and 7, greater than 5 fails.
		return numberRuns.All(x => Accepts(_value, x.Number!.Value));
	}
}
