/*
 * Migrates chart objects so that each chart's plot definition stops holding its own series list
 * and the chart structure holds the series and an exclusion set instead. Analyze walks every page
 * and page object. VisitPageObject skips anything that is not a chart, and skips charts whose
 * series setting is already in parent mode. For the rest, GetData looks up the chart's data
 * service through the injected project inspection and wraps readable data, and VisitChartStructure
 * works out which generated series the user never kept. A page or the document is rebuilt only
 * when an object came back as a different instance.
 */
using System;
using System.Collections.Immutable;
using System.Linq;
using Dratanor.Data.DataServices;
using Dratanor.Data.Infrastructure;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Modification;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Serialization
{
	public sealed class ChartObjectPlotDefinitionMigrationAnalyzer : IMigrationAnalyzer
	{
		private IProjectInspection _projectInspection;

		public System.Version Barrier { get; } = new System.Version(20, 19, 17, 0);

		public ChartObjectPlotDefinitionMigrationAnalyzer(IProjectInspection projectInspection)
		{
			_projectInspection = projectInspection;
		}

		/// <summary>
		/// Returns Empty when no data service matches the key or its data is not IReadableData; the
		/// chart is still migrated then, only with an empty exclusion set.
		/// </summary>
		private Maybe<PipelineData> GetData(Project project, DataServiceKey dataServiceKey)
		{
			var dataService = _projectInspection.FindDataService(project, dataServiceKey);
			if (dataService == null)
			{
				return Maybe<PipelineData>.Empty;
			}

			var data = dataService.Data as IReadableData;
			if (data == null)
			{
				return Maybe<PipelineData>.Empty;
			}

			return new PipelineData(data);
		}

		private ChartStructure VisitChartStructure(ChartStructure chartStructure, Maybe<PipelineData> data)
		{
			var series = chartStructure.PlotDefinition.Series.Items;
			var exclude = ImmutableHashSet<SeriesKey>.Empty;

			if (data.HasValue)
			{
				// Row keys stay in row order, which matters because automatic mode drops the entry
				// at index 0.
				var allKeys = data.Value.Rows.Select(x => x.Key).ToList();

				if (chartStructure.CategoryDimension.Mode == SettingMode.Manual)
				{
					// List.Remove drops only the first matching key and does nothing when the
					// configured category row is not among the rows.
					allKeys.Remove(chartStructure.CategoryDimension.Value);
				}
				else if (allKeys.Count > 0)
				{
					// In automatic mode the first row is taken as the category row, so it never
					// yields a series; with no rows there is nothing to remove.
					allKeys.RemoveAt(0);
				}

				// Each remaining row is mapped to the key a generated series would get. Example:
				// rows A, B, C in automatic mode leave B and C; if the chart already has a series
				// keyed for B, the exclusion set ends up holding only C's key.
				var excludeKeys = allKeys.Select(ChartStructure.GenerateDeterministicSeriesKey).ToList();

				// Remove all keys that can be generated so that we
				// will only have series on which the user has applied
				// inclusion behavior.
				foreach (var item in series)
				{
					excludeKeys.Remove(item.Key);
				}

				exclude = excludeKeys.ToImmutableHashSet();
			}

			// Parent mode is the marker VisitPageObject checks, so running the analyzer a second
			// time leaves the chart untouched.
			var seriesStructure = chartStructure.PlotDefinition.Series.WithMode(SettingMode.Parent);
			var plotDefinition = chartStructure.PlotDefinition.WithSeries(seriesStructure);
			// The series items read before the mode change are copied onto the structure, so none
			// of them is lost.
			return chartStructure
				.WithPlotDefinition(plotDefinition)
				.WithSeries(series)
				.WithExclude(exclude);
		}

		private IPageObject VisitPageObject(Project project, IPageObject pageObject)
		{
			var chartObject = pageObject as ChartObject;
			if (chartObject == null)
			{
				return pageObject;
			}

			// If plot definition is on mode parent it means
			// that it was already migrated or created after current
			// target version
			if (chartObject.Structure.PlotDefinition.Series.Mode == SettingMode.Parent)
			{
				return pageObject;
			}

			var data = GetData(project, chartObject.DataSourceKey);
			var chartStructure = VisitChartStructure(chartObject.Structure, data);

			return chartObject.WithStructure(chartStructure);
		}

		public Project Analyze(Project project)
		{
			foreach (var page in project.Document.Pages)
			{
				var originalPage = page;
				var updatedPage = originalPage;

				foreach (var pageObject in page.Objects)
				{
					var originalPageObject = pageObject;
					var updatedPageObject = VisitPageObject(project, originalPageObject);
					// Reference comparison works here because VisitPageObject returns the very
					// same instance when it has nothing to migrate.
					if (updatedPageObject == originalPageObject)
					{
						continue;
					}

					// updatedPage accumulates every change on the page; Replace searches the
					// already-updated object list for the original object.
					updatedPage = updatedPage.WithObjects(updatedPage.Objects.Replace(originalPageObject, updatedPageObject));
				}

				if (updatedPage == originalPage)
				{
					continue;
				}

				// foreach evaluated the original page list once, so reassigning project does not
				// disturb the enumeration.
				project = project.WithDocument(project.Document.WithPages(project.Document.Pages.Replace(originalPage, updatedPage)));
			}

			return project;
		}
	}
}
