/*
 * Makes the value axis with the given key visible again. For static-style definitions it sets
 * ShowAxis, turns a manual major value of 0 back to automatic, and pushes the preferred line
 * thickness and a visible axis label for that key. Definitions without a static style, and keys
 * that MaybeExclusive does not find, are returned unchanged.
 */
using Dratanor.Dynamic.Settings;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Configuration;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Modifiers.Generation1.Settings;
using Dratanor.Oak.Core.Modification.Modifiers.Settings;
using Dratanor.Oak.Core.Modification.Styling;
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.Processes.PlotDefinitionProcesses
{
	public sealed class ShowValueAxisProcess : IProcess<IPlotDefinition, IPlotDefinition>
	{
		/// <summary>
		/// Supplies the axis line thickness pushed when the axis is shown.
		/// </summary>
		private readonly IPlotPreferenceConfiguration _preferences;

		public ShowValueAxisProcess(ValueAxisKey valueAxisKey, IPlotPreferenceConfiguration preferences)
		{
			ValueAxisKey = valueAxisKey;
			_preferences = preferences;
		}

		public ValueAxisKey ValueAxisKey { get; }

		private IPlotDefinition SetStyle(IStaticStylePlotDefinition staticStylePlotDefinition, ValueAxisSettings axis)
		{
			StaticPlotStyle style = staticStylePlotDefinition.Style;

			// Undoes the manual major of 0 that HideValueAxisProcess sets, so manual 0 becomes
			// automatic 0 while manual 5 stays. Min and max are not reset here.
			if (axis.MajorValue.Mode == SettingMode.Manual && axis.MajorValue.Value == 0)
				axis = axis.WithMajorValue(ModableValue.Create<double>(0, SettingMode.Automatic));

			if (axis.ShowAxis == false)
				axis = axis.WithShowAxis(true);


			// value axis thickness
			double thickness = _preferences.ValueAxisThickness;
			style = style
				.LineThickness
				.Push(new StaticCustomization<double>(new SingleValueAxisCustomizationTarget(axis.Key), thickness))
				.Pipe(style.WithLineThickness);

			// value axis label visibility
			style = style
				.Visibility
				.Push(new StaticCustomization<bool>(new ValueAxisLabelCustomizationTarget(axis.Key), true))
				.Pipe(style.WithVisibility);

			return staticStylePlotDefinition.ReplaceValueAxis(axis)
				.WithStyle(style);
		}

		/// <summary>
		/// The key is checked before the definition type, and both failures return the input
		/// unchanged.
		/// </summary>
		public IPlotDefinition Resolve(IPlotDefinition input)
		{
			Maybe<ValueAxisSettings> valueAxisSettings = input.ValueAxisSettings
				.MaybeExclusive(x => x.Key == ValueAxisKey);

			if (valueAxisSettings.HasValue == false)
				return input;

			if (input is not IStaticStylePlotDefinition standardPlotDefinition)
				return input;

			return SetStyle(standardPlotDefinition, valueAxisSettings.Value);
		}
	}
}
