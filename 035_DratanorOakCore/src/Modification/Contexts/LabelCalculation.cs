/*
 * Computes label content for chart and table plots: series values, series names, percentages of a
 * total, and auxiliary values found through a category. Node lookups start from the path's root,
 * whose annotation decides whether table cells or a chart's category children are searched. Data
 * is read through DataPointer. Missing nodes or non-numeric data produce empty results.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Data.Infrastructure.Primitives;
using Dratanor.Data.NumberFormatting;
using Dratanor.Foundation;
using Dratanor.Library.Extensions;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.Tables;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Dratanor.Oak.Core.Modification.Contexts
{
	public static class LabelCalculation
	{
		/// <summary>
		/// Finds the auxiliary node for the category, then reads DataProperty for each plot series
		/// sibling of that node. Only numeric runs are kept, so text or empty values are dropped.
		/// </summary>
		public static IEnumerable<NumberRun> GetAuxiliaryContentFromCategory(ISyntaxNodePath path, ModifierAuxiliaryKey auxiliaryKey, StructureDimensionKey categoryKey, ISyntaxPropertyResolver properties)
		{
			Maybe<SyntaxNodePath<IAuxiliarySyntaxAnnotation>> node = GetAuxiliaryNodeForCategory(path, auxiliaryKey, categoryKey);
			if (!node.HasValue)
				return Enumerable.Empty<NumberRun>();

			return node.Value.GetSiblings<IPlotSeriesAnnotation>()
				.Select(s => properties.ResolveValue<ITextContent, DataProperty>(s.NodePath))
				.OfType<NumberRun>();
		}

		/// <summary>
		/// Works like the category variant, but picks the sibling series whose key equals seriesKey
		/// and reads its data through DataPointer instead of the property resolver. A missing
		/// series or non-numeric data gives an empty result.
		/// </summary>
		public static Maybe<NumberRun> GetAuxiliaryContentFromSeries(ISyntaxNodePath path, ModifierAuxiliaryKey auxiliaryKey, StructureDimensionKey categoryKey, SeriesKey seriesKey, ISyntaxAmbientContext ambientContext)
		{
			Maybe<SyntaxNodePath<IAuxiliarySyntaxAnnotation>> auxNode = GetAuxiliaryNodeForCategory(path, auxiliaryKey, categoryKey);
			if (!auxNode.HasValue)
				return Maybe<NumberRun>.Empty;

			Maybe<SyntaxNodePath<IPlotSeriesAnnotation>> seriesNode = auxNode.Value.GetSiblings<IPlotSeriesAnnotation>()
				.Where(x => x.Annotation.Key == seriesKey)
				.MaybeExclusive();
			if (!seriesNode.HasValue)
				return Maybe<NumberRun>.Empty;

			Maybe<ITextContent> data = DataPointer.GetData(seriesNode.Value, ambientContext);
			if (!data.HasValue || !(data.Value is NumberRun numberRun))
				return Maybe<NumberRun>.Empty;

			return numberRun;
		}

		/// <summary>
		/// A table root matches cells by structure key and a chart root matches its direct plot
		/// category children. Any other root finds nothing.
		/// </summary>
		public static Maybe<SyntaxNodePath<IAuxiliarySyntaxAnnotation>> GetAuxiliaryNodeForCategory(ISyntaxNodePath path, ModifierAuxiliaryKey auxiliaryKey, StructureDimensionKey categoryKey)
		{
			ISyntaxNodePath root = path.GetRoot();
			//grab parent context and look for categories with same inner key
			switch (root.Current.Annotation)
			{
				case TableObjectSyntaxAnnotation _:
				{
					// A cell matches when its column and row keys equal the vector and category
					// keys in either order. For example, vector C1 and category R2 match a cell at
					// column C1 and row R2, and also one at column R2 and row C1.
					StructureDimensionKey? vectorKey = path.GetPlotVectorKey();

					return root.GetDescendents<CellSyntaxAnnotation>()
						.Where(x =>
						{
							if (x.Annotation.StructureKey.ColumnKey == vectorKey && x.Annotation.StructureKey.RowKey == categoryKey)
								return true;
							if (x.Annotation.StructureKey.ColumnKey == categoryKey && x.Annotation.StructureKey.RowKey == vectorKey)
								return true;
							return false;
						})
						.SelectMany(o => o.GetDescendents<IAuxiliarySyntaxAnnotation>().Where(c => c.Annotation.AuxiliaryKey == auxiliaryKey))
						.MaybeFirst();
				}
				case ChartAnnotation _:
				{
					Maybe<SyntaxNodePath<PlotCategoryAnnotation>> categories = root.GetDirectDescendents<PlotCategoryAnnotation>()
						.Where(pca => pca.Annotation.StructureDimensionKey == categoryKey)
						.MaybeFirst();
					if (!categories.HasValue)
						return null;

					return categories.Value.GetDescendents<IAuxiliarySyntaxAnnotation>()
						.Where(x => x.Annotation.AuxiliaryKey == auxiliaryKey)
						.MaybeExclusive();
				}
			}
			return null;
		}

		public static ITextContent GetContentForPath(ISyntaxNodePath path, ISyntaxAmbientContext ambientContext)
		{
			Maybe<ITextContent> content = DataPointer.GetData(path, ambientContext);
			if (!content.HasValue)
				return EmptyRun.Default;

			return content.Value;
		}

		/// <summary>
		/// Takes the closest series node on the path and returns its definition's name as unstyled
		/// text. The reference is validated first, so an unknown key returns the empty run instead
		/// of being resolved.
		/// </summary>
		public static ITextContent GetNameForSeries(ISyntaxNodePath path, ISyntaxAmbientContext ambientContext)
		{
			Maybe<SyntaxNodePath<IPlotSeriesAnnotation>> node = path.GetClosest<IPlotSeriesAnnotation>();
			if (!node.HasValue)
				return EmptyRun.Default;

			SeriesKey key = node.Value.Annotation.Key;
			if (!ambientContext.ValidateExternalReference<SeriesKey, SeriesDefinition>(key))
				return EmptyRun.Default;

			return new TextRun(ambientContext.ResolveExternalReference<SeriesKey, SeriesDefinition>(key).SeriesName.Value, TextStyle.Empty);
		}

		/// <summary>
		/// Expresses this node's value as a share of the summed absolute values of every series
		/// under the closest plot. For example, values 30 and -10 sum to 40, so the -10 node shows
		/// 0.25 in a percent format. A sum near zero returns 0 in the original format, which avoids
		/// dividing by zero.
		/// </summary>
		public static ITextContent GetPercentForSeries(ISyntaxNodePath path, ISyntaxAmbientContext ambientContext)
		{
			if (!(GetContentForPath(path, ambientContext) is NumberRun content))
				return EmptyRun.Default;

			ICompositeNumberFormat originalNumberFormat = content.Number.CompositeFormat;

			double sumOfSeries = GetSumOfSeriesInCategory(path, ambientContext);
			if (sumOfSeries.IsCloseTo(0))
			{
				return new NumberRun(new Number(0, originalNumberFormat), content.TextStyle);
			}

			double adjustedNumber = Math.Abs(content.Number.Value) / sumOfSeries;
			// The percent format keeps the original format's localization info.
			CompositeNumberFormat percentFormat = CompositeNumberFormat.CreatePercent(originalNumberFormat.LocalizationInfo);

			return new NumberRun(new Number(adjustedNumber, percentFormat), content.TextStyle);
		}

		/// <summary>
		/// Absolute values are summed, so negative series add to the total. Series with no data or
		/// non-numeric data are skipped, and a path outside any plot sums to 0.
		/// </summary>
		public static double GetSumOfSeriesInCategory(ISyntaxNodePath path, ISyntaxAmbientContext ambientContext)
		{
			Maybe<SyntaxNodePath<IPlotSyntaxAnnotation>> chartOrPlot = path.GetClosest<IPlotSyntaxAnnotation>();
			if (!chartOrPlot.HasValue)
				return 0;

			return chartOrPlot.Value.GetDescendents<IPlotSeriesAnnotation>()
				.Select(s => DataPointer.GetData(s.NodePath, ambientContext))
				.NonEmpty()
				.OfType<NumberRun>()
				.Select(run => Math.Abs(run.Number.Value))
				.Sum();
		}
	}
}
