/*
 * Builds data-label text from a chart or table syntax tree: series values, series names and a
 * value's share of its category total. GetAuxiliaryNodeForCategory is the shared lookup, and the
 * auxiliary-content methods read the series nodes beside the node it finds. Missing or non-numeric
 * data becomes an empty run or an empty Maybe rather than an exception.
 */
using Dratanor.Analytics;
using Dratanor.Data.Infrastructure;
using Dratanor.Data.Infrastructure.Primitives;
using Dratanor.Data.NumberFormatting;
using Dratanor.Foundation;
using Dratanor.Library.Extensions;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.Tables;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Dratanor.Oak.Core.SyntaxStructure.Properties;

namespace Dratanor.Oak.Core.SyntaxStructure
{
	public static class LabelCalculation
	{
		/// <summary>
		/// Resolves each sibling series of the category's auxiliary node through the property
		/// resolver and keeps only number runs; with no auxiliary node the result is empty.
		/// </summary>
		public static IEnumerable<NumberRun> GetAuxiliaryContentFromCategory(ISyntaxNodePath path, ModifierAuxiliaryKey auxiliaryKey, StructureDimensionKey categoryKey, ISyntaxPropertyResolver properties)
		{
			var maybeAuxiliaryForCategory = LabelCalculation.GetAuxiliaryNodeForCategory(path, auxiliaryKey, categoryKey);
			if (!maybeAuxiliaryForCategory.HasValue)
				return Enumerable.Empty<NumberRun>();

			return maybeAuxiliaryForCategory.Value
				.GetSiblings<IPlotSeriesAnnotation>()
				.Select(s => properties.ResolveValue<ITextContent, DataProperty>(s.NodePath))
				.OfType<NumberRun>();
		}

		public static Maybe<NumberRun> GetAuxiliaryContentFromSeries(ISyntaxNodePath path, ModifierAuxiliaryKey auxiliaryKey, StructureDimensionKey categoryKey, SeriesKey seriesKey, ISyntaxAmbientContext ambientContext)
		{
			var maybeAuxiliaryForCategory = LabelCalculation.GetAuxiliaryNodeForCategory(path, auxiliaryKey, categoryKey);
			if (!maybeAuxiliaryForCategory.HasValue)
				return Maybe<NumberRun>.Empty;
			// Narrows the auxiliary node's sibling series to the one whose key matches seriesKey;
			// if none matches, the result is empty.
			var maybeSeriesWithAuxiliary = maybeAuxiliaryForCategory.Value
				.GetSiblings<IPlotSeriesAnnotation>()
				.Where(x => x.Annotation.Key == seriesKey)
				.MaybeExclusive();

			if (!maybeSeriesWithAuxiliary.HasValue)
				return Maybe<NumberRun>.Empty;

			var maybeContent = DataPointer.GetData(maybeSeriesWithAuxiliary.Value, ambientContext);
			// Data that exists but is not a number run also gives an empty result.
			if (!maybeContent.HasValue || !(maybeContent.Value is NumberRun numberRun))
				return Maybe<NumberRun>.Empty;
			return numberRun;
		}

		public static Maybe<SyntaxNodePath<IAuxiliarySyntaxAnnotation>> GetAuxiliaryNodeForCategory(ISyntaxNodePath path, ModifierAuxiliaryKey auxiliaryKey, StructureDimensionKey categoryKey)
		{
			var root = path.GetRoot();
			switch (root.Current.Annotation)
			{
				// In a table, a cell matches when its column is the plot vector and its row is the
				// category, or the reverse, so both orientations work: vector V and category C
				// match cell (V, C) and cell (C, V).
				case TableObjectSyntaxAnnotation tableObjectSyntaxAnnotation:
					var vectorKey = path.GetPlotVectorKey();
					return root.GetDescendents<CellSyntaxAnnotation>()
						.Where(x =>
						{
							var columnKey = x.Annotation.StructureKey.ColumnKey;
							var rowKey = x.Annotation.StructureKey.RowKey;
							if (columnKey == vectorKey && rowKey == categoryKey)
								return true;
							else if (columnKey == categoryKey && rowKey == vectorKey)
								return true;
							else
								return false;
						})
						.SelectMany(o => o.GetDescendents<IAuxiliarySyntaxAnnotation>().Where(c => c.Annotation.AuxiliaryKey == auxiliaryKey))
						.MaybeFirst();

				case ChartAnnotation chartAnnotation:
					// In a chart, only the root's direct category children are searched.
					var maybePca = root.GetDirectDescendents<PlotCategoryAnnotation>().Where(pca => pca.Annotation.StructureDimensionKey == categoryKey).MaybeFirst();

					if (!maybePca.HasValue)
						return default(Maybe<SyntaxNodePath<IAuxiliarySyntaxAnnotation>>);
					return maybePca.Value.GetDescendents<IAuxiliarySyntaxAnnotation>().Where(x => x.Annotation.AuxiliaryKey == auxiliaryKey).MaybeExclusive();

				default:
					return default(Maybe<SyntaxNodePath<IAuxiliarySyntaxAnnotation>>);
			}
		}

		public static ITextContent GetContentForPath(ISyntaxNodePath path, ISyntaxAmbientContext ambientContext)
		{
			var maybeContent = DataPointer.GetData(path, ambientContext);
			if (!maybeContent.HasValue)
				return EmptyRun.Default;
			return maybeContent.Value;
		}

		public static ITextContent GetNameForSeries(ISyntaxNodePath path, ISyntaxAmbientContext ambientContext)
		{
			var maybeSeries = path.GetClosest<IPlotSeriesAnnotation>();
			if (!maybeSeries.HasValue)
				return EmptyRun.Default;
			var seriesKey = maybeSeries.Value.Annotation.Key;

			// The series key is checked first, so an unknown key gives empty text instead of
			// reaching ResolveExternalReference.
			if (!ambientContext.ValidateExternalReference<SeriesKey, SeriesDefinition>(seriesKey))
				return EmptyRun.Default;

			return new TextRun(ambientContext.ResolveExternalReference<SeriesKey, SeriesDefinition>(seriesKey).SeriesName.Value, TextStyle.Empty);
		}

		public static ITextContent GetPercentForSeries(ISyntaxNodePath path, ISyntaxAmbientContext ambientContext)
		{
			// Anything that is not a number run, including missing data, gives empty content here.
			var maybeNumberRun = GetContentForPath(path, ambientContext) as NumberRun;
			if (maybeNumberRun == null)
				return EmptyRun.Default;
			var sourceNumber = maybeNumberRun.Number;
			var format = maybeNumberRun.Number.CompositeFormat;
			var seriesValueInCategory = GetSumOfSeriesInCategory(path, ambientContext);
			// A near-zero total returns zero in the value's own format instead of dividing by it.
			if(seriesValueInCategory.IsCloseTo(0.0))
				return new NumberRun(new Number(0.0, format), maybeNumberRun.TextStyle);

			// Absolute values on both sides keep the share non-negative: if the category's series
			// are 30, -10 and 60, the -10 series gets 10 / 100 = 0.1, shown in a percent format.
			var percentage = Math.Abs(sourceNumber.Value) / seriesValueInCategory;
			return new NumberRun(new Number(percentage, CompositeNumberFormat.CreatePercent(format.LocalizationInfo)), maybeNumberRun.TextStyle);
		}

		public static double GetSumOfSeriesInCategory(ISyntaxNodePath path, ISyntaxAmbientContext ambientContext)
		{
			var maybeCategory = path.GetClosest<IPlotSyntaxAnnotation>();
			if (!maybeCategory.HasValue)
				return 0.0;

			// Series with no data or non-numeric data are skipped, and the rest add their absolute
			// values; a path with no enclosing plot annotation gives 0.
			var number = maybeCategory.Value.GetDescendents<IPlotSeriesAnnotation>()
				.Select(s => DataPointer.GetData(s.NodePath, ambientContext))
				.NonEmpty()
				.OfType<NumberRun>()
				.Select(run => Math.Abs(run.Number.Value))
				.Sum();

			return number;
		}
	}
}
