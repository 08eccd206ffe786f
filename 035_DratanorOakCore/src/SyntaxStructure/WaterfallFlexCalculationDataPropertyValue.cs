using Dratanor.Data.Infrastructure;
using Dratanor.Data.Infrastructure.Primitives;
using Dratanor.Data.NumberFormatting;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;

namespace Dratanor.Oak.Core.SyntaxStructure;

/// <summary>
/// The data of a flex waterfall's sum stacklet (its "s" or "S" token): the sum that the global waterfall analysis
/// worked out for the stacklet in its category.
/// </summary>
public sealed class WaterfallFlexCalculationDataPropertyValue : ISyntaxPropertyValue<Text>
{
	private readonly WaterfallDataCalculationType _type;

	public static WaterfallFlexCalculationDataPropertyValue SumSeries => new(WaterfallDataCalculationType.SumSeries);

	public static WaterfallFlexCalculationDataPropertyValue SumTotal => new(WaterfallDataCalculationType.SumTotal);

	public WaterfallFlexCalculationDataPropertyValue(WaterfallDataCalculationType type)
	{
		_type = type;
	}

	private static Text Resolve(ISyntaxNodePath path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyCollection properties,
		ISyntaxCalculationResultCollection calculations)
	{
		if (path.Current.Annotation is not WaterfallPlotStackletAnnotation stacklet)
		{
			return Text.Empty;
		}

		var categoryKey = path.GetPlotCategoryKey();
		var data = calculations.GetCalculation(WaterfallDataGlobalCalculation.Instance, new SyntaxPropertyResolver(properties, ambientContext, calculations));
		var value = data.Categories
			.Where(x => x.CategoryKey == categoryKey)
			.SelectMany(x => x.Stacklets)
			.FirstOrDefault(x => x.SeriesKey == stacklet.Key)?
			.Value;

		// A sum the analysis could not work out shows nothing, rather than a zero.
		if (value == null)
		{
			return Text.Empty;
		}

		return Text.FromInline(new NumberRun(new Number(value.Value, CompositeNumberFormat.Default), TextStyle.Empty));
	}

	/// <inheritdoc />
	public ITraceableValue<Text> ResolveValue(
		ISyntaxAmbientContext ambientContext,
		ISyntaxChainedValueResolver<Text> chainedProperty,
		ISyntaxPropertyCollection properties,
		ISyntaxCalculationResultCollection calculations)
	{
		return TraceableValue.Default(Resolve(chainedProperty.Path, ambientContext, properties, calculations));
	}
}
