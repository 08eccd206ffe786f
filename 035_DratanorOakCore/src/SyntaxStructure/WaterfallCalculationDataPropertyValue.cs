/*
 * Supplies a Text property value holding a waterfall figure for the chained property's syntax
 * path. The stored calculation type, such as series sum or total sum, is passed with the ambient
 * context to WaterfallDataCalculation. A null result becomes empty text. Any other number becomes
 * a single number run in the default composite format, wrapped as a default traceable value.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Data.Infrastructure.Primitives;
using Dratanor.Data.NumberFormatting;

namespace Dratanor.Oak.Core.SyntaxStructure;

public sealed class WaterfallCalculationDataPropertyValue : ISyntaxPropertyValue<Text>
{
	private readonly WaterfallDataCalculationType _type;

	public static WaterfallCalculationDataPropertyValue SumSeries => new(WaterfallDataCalculationType.SumSeries);

	public static WaterfallCalculationDataPropertyValue SumTotal => new(WaterfallDataCalculationType.SumTotal);

	public WaterfallCalculationDataPropertyValue(WaterfallDataCalculationType type)
	{
		_type = type;
	}

	private Text Resolve(ISyntaxAmbientContext ambientContext, ISyntaxChainedValueResolver<Text> chainedProperty)
	{
		var value = WaterfallDataCalculation.Calculate(_type, chainedProperty.Path, ambientContext);

		if (value == null)
		{
			return Text.Empty;
		}

		// No text style is applied here; only the number format shapes the output.
		var numberRun = new NumberRun(new Number(value.Value, CompositeNumberFormat.Default), TextStyle.Empty);
		return Text.FromInline(numberRun);
	}

	/// <inheritdoc />
	public ITraceableValue<Text> ResolveValue(
		ISyntaxAmbientContext ambientContext,
		ISyntaxChainedValueResolver<Text> chainedProperty,
		ISyntaxPropertyCollection properties,
		ISyntaxCalculationResultCollection calculations)
	{
		return TraceableValue.Default(Resolve(ambientContext, chainedProperty));
	}
}
