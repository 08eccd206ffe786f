/*
 * Hides the value axis with a given key. Static-style definitions keep the axis but suppress it
 * through style, pushing a line thickness of 0 and hidden axis and title labels for that key.
 * Other definitions only get ShowAxis set to false on matching axes. If MaybeExclusive finds no
 * matching axis in the static case, the input is returned as is.
 */
using Dratanor.Dynamic.Settings;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Modifiers.Generation1.Settings;
using Dratanor.Oak.Core.Modification.Modifiers.Settings;
using Dratanor.Oak.Core.Modification.Styling;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;

namespace Dratanor.Oak.Core.Processes.PlotDefinitionProcesses
{
	public sealed class HideValueAxisProcess : IProcess<IPlotDefinition, IPlotDefinition>
	{
		public HideValueAxisProcess(ValueAxisKey valueAxisKey)
		{
			ValueAxisKey = valueAxisKey;
		}

		public ValueAxisKey ValueAxisKey { get; }

		/// <summary>
		/// When min, max and major are all automatic, min and max are set to 0 but stay automatic,
		/// while major becomes manual 0. ShowValueAxisProcess switches a manual major of 0 back to
		/// automatic.
		/// </summary>
		private IPlotDefinition RemoveLastAxis(IStaticStylePlotDefinition input, ValueAxisSettings axis)
		{
			if (axis.MinValue.Mode == AxisValueMode.Automatic
				&& axis.MaxValue.Mode == AxisValueMode.Automatic
				&& axis.MajorValue.Mode == SettingMode.Automatic)
			{
				axis = axis
					.WithMinValue(ModableValue.Create<double, AxisValueMode>(0, AxisValueMode.Automatic))
					.WithMaxValue(ModableValue.Create<double, AxisValueMode>(0, AxisValueMode.Automatic))
					.WithMajorValue(ModableValue.Create<double>(0, SettingMode.Manual));
			}

			// line thickness
			var style = input.Style;
			// Push adds a customization scoped to this axis key onto the stack; a thickness of 0
			// removes the visible axis line.
			style = style
				.LineThickness
				.Push(new StaticCustomization<double>(new SingleValueAxisCustomizationTarget(axis.Key), 0))
				.Pipe(style.WithLineThickness);

			// label and title visibility
			style = style.Visibility
				.Push(new StaticCustomization<bool>(new ValueAxisLabelCustomizationTarget(axis.Key), false))
				.Push(new StaticCustomization<bool>(new ValueAxisTitleLabelCustomizationTarget(axis.Key), false))
				.Pipe(style.WithVisibility);

			return input.ReplaceValueAxis(axis)
				.WithStyle(style);
		}

		/// <summary>
		/// Path for definitions without a static style: each axis whose key matches gets ShowAxis
		/// false, and all others pass through unchanged.
		/// </summary>
		private IPlotDefinition ResolveLegacy(IPlotDefinition input)
		{
			return input.ValueAxisSettings
				.Select(x => x.Key == ValueAxisKey
					? x.WithShowAxis(false)
					: x)
				.ToImmutableArray()
				.Pipe(input.WithValueAxisSettings);
		}

		public IPlotDefinition Resolve(IPlotDefinition input)
		{
			if (input is not IStaticStylePlotDefinition standardPlotDefinition)
				return ResolveLegacy(input);

			// Only an axis with the requested key is considered; without one, GetValueOrDefault
			// falls back to the untouched input.
			return standardPlotDefinition.ValueAxisSettings
				.Where(x => x.Key == ValueAxisKey)
				.MaybeExclusive()
				.PipeMaybe(x => RemoveLastAxis(standardPlotDefinition, x))
				.GetValueOrDefault(input);
		}
	}
}
