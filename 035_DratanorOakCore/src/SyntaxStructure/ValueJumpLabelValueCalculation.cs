/*
 * Builds the text of a value-jump label from the closest auxiliary annotation on the label's
 * syntax path. A stacked jump is computed by ValueJumpCalculationModule from the path, context,
 * properties and calculations. A clustered jump looks up its from and to contents by category and
 * series and turns them into a number run. Instances hold no state.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Modules;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.SyntaxStructure;

public sealed class ValueJumpLabelValueCalculation : ILabelCalculation
{
	/// <summary>
	/// Each access builds a new instance; type-only equality makes them interchangeable.
	/// </summary>
	public static ValueJumpLabelValueCalculation Instance => new ValueJumpLabelValueCalculation();

	private ValueJumpLabelValueCalculation()
	{
	}

	public Text Calculate(SyntaxNodePath<ILabelAnnotation> path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyCollection properties,
		ISyntaxCalculationResultCollection calculations)
	{
		// The closest auxiliary annotation decides which kind of jump is labelled; with none, the
		// label is empty.
		var closest = path.GetClosest<IAuxiliarySyntaxAnnotation>();

		if (closest == null)
		{
			return Text.Empty;
		}

		switch (closest.Annotation)
		{
			case StackedValueJumpAuxiliaryAnnotation:
			{
				var fromTo = ValueJumpCalculationModule.CalculateStackedValueJump(path, ambientContext, properties, calculations);
				// A null from/to pair is treated as no jump, giving an empty label.
				if (fromTo == null)
				{
					return Text.Empty;
				}

				return Text.FromInline(ValueJumpCalculationModule.CreateValueJumpNumberRun(fromTo));
			}

			case ClusteredValueJumpAuxiliaryAnnotation aClustered:
			{
				// The clustered annotation names a category and series for each end, so each end
				// is looked up separately.
				var jumpFrom = LabelCalculationModule.GetContentFromCategorySeries(path, aClustered.FromCategory, aClustered.FromSeries, ambientContext);
				var jumpTo = LabelCalculationModule.GetContentFromCategorySeries(path, aClustered.ToCategory, aClustered.ToSeries, ambientContext);

				var result = ValueJumpCalculationModule.GetValueJumpNumberRun(jumpFrom, jumpTo);
				return Text.FromInline(result);
			}

			// Any other auxiliary annotation type yields an empty label.
			default:
				return Text.Empty;
		}
	}

	#region Equals

	/// <inheritdoc />
	public override bool Equals(object? obj)
	{
		// Equality is by type alone, and the constant hash code agrees with it.
		return obj is ValueJumpLabelValueCalculation;
	}

	#endregion

	#region GetHashCode

	/// <inheritdoc />
	public override int GetHashCode()
	{
		return 10;
	}

	#endregion

	#region Serializer

	/// <summary>
	/// Serializer for <see cref="ValueJumpLabelValueCalculation"/>.
	/// </summary>
	public class Serializer : CompositeSerializer<ValueJumpLabelValueCalculation>
	{
		/// <inheritdoc />
		protected override void Configure()
		{
			SkipConstructor = true;
		}
	}

	#endregion
}
