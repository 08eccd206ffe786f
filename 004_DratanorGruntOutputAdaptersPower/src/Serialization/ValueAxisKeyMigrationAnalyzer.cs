/*
 * Gives value axis keys to plot definitions that have exactly one value axis whose key is still
 * empty. The key is built from the plot definition key's id. Analyze makes two passes through
 * ProjectVisitorModule: first over chart page objects, tagging each chart's own series with the
 * key; then over plot definitions, keying the axis settings and the series items. The chart pass
 * runs first and reads the axis key while it is still empty. Charts with zero or several axes, or
 * with an axis that is already keyed, are left unchanged.
 */
using System.Collections.Immutable;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modules;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Serialization
{
	public sealed class ValueAxisKeyMigrationAnalyzer : IMigrationAnalyzer
	{
		public System.Version Barrier { get; } = new System.Version(20, 19, 18, 0);

		/// <summary>
		/// Only the chart's own series are changed here; the axis settings keep their empty key
		/// until the plot definition pass writes it.
		/// </summary>
		private ChartObject ResolvePageObject(ChartObject chartObject)
		{
			var chartStructure = chartObject.Structure;
			// Only a plot definition with exactly one value axis and no key yet is migrated; then
			// every series on the chart gets the same key, so all series share that one axis.
			var valueAxisSettings = chartStructure.PlotDefinition.ValueAxisSettings;
			if (valueAxisSettings.Length != 1 || valueAxisSettings[0].Key != ValueAxisKey.Empty)
			{
				return chartObject;
			}

			// Both passes derive the key from the same id, so chart series, plot series and the
			// axis end up sharing one key.
			var key = new ValueAxisKey(chartStructure.PlotDefinition.Key.Id);

			var series = ImmutableArray.CreateBuilder<SeriesDefinition>();
			foreach (var item in chartStructure.Series)
			{
				series.Add(item.WithValueAxisKey(key));
			}

			chartStructure = chartStructure.WithSeries(series.ToImmutable());

			return chartObject.WithStructure(chartStructure);
		}

		private IPlotDefinition ResolvePlotDefinition(IPlotDefinition plotDefinition)
		{
			if (plotDefinition.ValueAxisSettings.Length != 1)
			{
				return plotDefinition;
			}

			var settings = plotDefinition.ValueAxisSettings[0];
			if (settings.Key != ValueAxisKey.Empty)
			{
				return plotDefinition;
			}

			var key = new ValueAxisKey(plotDefinition.Key.Id);

			// The settings are replaced by a one-element array, so the axis count stays at one and
			// only the key changes.
			var valueAxisSettings = ImmutableArray.Create(settings.WithKey(key));
			var series = plotDefinition.Series;
			// IsDefaultOrEmpty also covers a default ImmutableArray, which cannot be enumerated;
			// with no items the series setting is passed through unchanged.
			if (!series.Items.IsDefaultOrEmpty)
			{
				var seriesDefinitions = series.Items;
				// ImmutableArray is a struct, so foreach walks the original items while
				// seriesDefinitions is reassigned. Example: items [s1, s2] become [s1 with key, s2
				// with key].
				foreach (var item in seriesDefinitions)
				{
					seriesDefinitions = seriesDefinitions.Replace(item, item.WithValueAxisKey(key));
				}

				series = series.WithItems(seriesDefinitions);
			}

			return plotDefinition
				.WithValueAxisSettings(valueAxisSettings)
				.WithSeries(series);
		}

		public Project Analyze(Project project)
		{
			project = ProjectVisitorModule.VisitPageObject<ChartObject>(project, po =>
			{
				return ResolvePageObject(po);
			});

			project = ProjectVisitorModule.VisitPlotDefinition(project, pd =>
			{
				return ResolvePlotDefinition(pd);
			});

			return project;
		}
	}
}
