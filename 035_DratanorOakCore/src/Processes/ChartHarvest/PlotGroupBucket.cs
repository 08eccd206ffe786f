/*
 * Gathers everything harvested for one plot group. It keeps vector buckets sorted by ascending
 * dimension index, value axis and axis label node paths keyed by ValueAxisKey, an optional
 * gridline node and a clipping style. AddNode routes each harvested chart node to the bucket for
 * its vector index, creating that bucket in sorted position, and passes both to the plot builder.
 * SetAxis records axis nodes and their label children. ToResult then takes the builder's result
 * and builds the primary and secondary axis visuals and the gridline visual from properties
 * resolved through the package result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dratanor.Elements.Primitives;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Contexts;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Renderers;
using Dratanor.Oak.Core.PlotRendering;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;

namespace Dratanor.Oak.Core.Processes.ChartHarvest
{
	internal sealed class PlotGroupBucket
	{
		private readonly IPlotBuilder _plotHarvester;
		private readonly IModifierSyntaxNodeRenderer<TextFlowSyntaxAnnotation> _textFlowSyntaxRenderer;
		private readonly ISyntaxPackageResult _properties;
		/// <summary>
		/// Kept in ascending DimensionIndex order with no duplicates; InsertAtSortedPosition
		/// enforces both rules.
		/// </summary>
		private readonly LinkedList<PlotVectorBucket> _vectorBuckets;
		/// <summary>
		/// Setting an axis again under the same key replaces the earlier path.
		/// GenerateValueAxisVisuals returns visuals only for the first two entries.
		/// </summary>
		private Dictionary<ValueAxisKey, ISyntaxNodePath> _valueAxes = new Dictionary<ValueAxisKey, ISyntaxNodePath>();
		private Dictionary<ValueAxisKey, ISyntaxNodePath> _valueAxisLabels = new Dictionary<ValueAxisKey, ISyntaxNodePath>();
		/// <summary>
		/// Overwritten on every SetAxis call, so the style passed with the last axis is the one
		/// kept.
		/// </summary>
		private ClippingAxisStyle _clippingAxisStyle;

		public PlotGroupBucket(
			IPlotSyntaxAnnotation plotSyntaxAnnotation,
			IPlotBuilder plotHarvester,
			IModifierSyntaxNodeRenderer<TextFlowSyntaxAnnotation> textFlowSyntaxRenderer,
			ISyntaxPackageResult properties)
		{
			PlotGroup = plotSyntaxAnnotation ?? throw new ArgumentNullException(nameof(plotSyntaxAnnotation));
			_plotHarvester = plotHarvester ?? throw new ArgumentNullException(nameof(plotHarvester));
			_textFlowSyntaxRenderer = textFlowSyntaxRenderer;
			_properties = properties;
			_vectorBuckets = new LinkedList<PlotVectorBucket>();
		}

		public ClippingAxisStyle ClippingAxisStyle => _clippingAxisStyle;

		public int Count => _vectorBuckets.Count;

		internal Maybe<ISyntaxNodePath> Gridline { get; set; }

		public IPlotSyntaxAnnotation PlotGroup { get; }

		public IEnumerable<PlotVectorBucket> VectorBuckets => _vectorBuckets;

		private void AddValueAxisLabel(ISyntaxNodePath nodePath)
		{
			// A later label with the same ValueAxisKey replaces the earlier one.
			var valueAxisLabelAnnotation = nodePath.Current.Annotation as ValueAxisLabelAnnotation;
			if (valueAxisLabelAnnotation == null)
			{
				throw new InvalidOperationException("Only value label can be added as value label");
			}
			_valueAxisLabels[valueAxisLabelAnnotation.ValueAxisKey] = nodePath;
		}

		private Maybe<GridlineVisual> CreateGridlineVisual()
		{
			// Without a gridline node, no properties are resolved and the result is empty.
			if (!Gridline.HasValue)
			{
				return Maybe<GridlineVisual>.Empty;
			}
			var nodePath = Gridline.Value;

			var width = _properties.ResolveValue<double, LineThicknessProperty>(nodePath);
			var fill = _properties.ResolveValue<System.Windows.Media.Color, FillProperty>(nodePath);
			var line = _properties.ResolveValue<Line, LineProperty>(nodePath);
			var zOrder = _properties.ResolveValue<int, ZOrderProperty>(nodePath);

			return new Maybe<GridlineVisual>(new GridlineVisual(nodePath, width, fill, line, zOrder));
		}

		private PlotVectorBucket CreateNew(int dimensionIndex)
		{
			var bucket = new PlotVectorBucket(dimensionIndex);
			InsertAtSortedPosition(bucket);
			return bucket;
		}

		private ValueAxisVisual CreateValueAxisVisual(ValueAxisKey valueAxisKey, ISyntaxNodePath nodePath)
		{
			// The cast throws InvalidCastException if the stored node carries any annotation other
			// than ValueAxisAnnotation.
			var annotation = (ValueAxisAnnotation)nodePath.Current.Annotation;

			var nodePathIdentifier = new SyntaxNodeIdentifier(annotation.Producer, nodePath);
			var style = CreateValueAxisStyle(nodePath);
			var renderingOptions = ResolveRenderingOptions(annotation.PlotSyntaxAnnotation.ValueAxisConfiguration);

			var labelEnumerator = GetValueLabelTemplate(valueAxisKey);
			return new ValueAxisVisual(nodePathIdentifier, style, renderingOptions, labelEnumerator);
		}

		private (Maybe<IValueAxisVisual> Primary, Maybe<IValueAxisVisual> Secondary) GenerateValueAxisVisuals()
		{
			// Visuals are built in the dictionary's enumeration order. Every entry is built, but
			// only the first two can be returned.
			var visualsArr = _valueAxes.Select(x => CreateValueAxisVisual(x.Key, x.Value)).ToArray();
			if (visualsArr.Length == 0)
			{
				return (Maybe<IValueAxisVisual>.Empty, Maybe<IValueAxisVisual>.Empty);
			}
			// A single axis positioned Left or Bottom becomes primary, and at any other position
			// it becomes secondary. For example, one axis at Right gives (Empty, axis).
			if (visualsArr.Length == 1)
			{
				var visual = visualsArr[0];
				if (visual.Style.Position == Position.Left || visual.Style.Position == Position.Bottom)
				{
					return (new Maybe<IValueAxisVisual>(visual), Maybe<IValueAxisVisual>.Empty);
				}
				else
				{
					return (Maybe<IValueAxisVisual>.Empty, new Maybe<IValueAxisVisual>(visual));
				}
			}
			// With two or more axes, only the first axis's position decides: Left or Bottom makes
			// it primary and the second secondary; otherwise they swap. For example, first at
			// Right and second at Left gives primary = second.
			var first = visualsArr[0];
			var second = visualsArr[1];
			if (first.Style.Position == Position.Left || first.Style.Position == Position.Bottom)
			{
				return (new Maybe<IValueAxisVisual>(first), new Maybe<IValueAxisVisual>(second));
			}
			else
			{
				return (new Maybe<IValueAxisVisual>(second), new Maybe<IValueAxisVisual>(first));
			}
		}

		private ChartLabelNumberTemplate GetValueLabelTemplate(ValueAxisKey valueAxisKey)
		{
			if (_valueAxisLabels.TryGetValue(valueAxisKey, out var labelNode)
				&& labelNode.Current.Annotation is ValueAxisLabelAnnotation annotation)
			{
				// For each value, the head annotation is replaced with a copy pointing at that
				// concrete value, and the label is built from the original and the replaced paths.
				return new ChartLabelNumberTemplate(value =>
				{
					var valueNode = labelNode.ReplaceHeadAnnotation(annotation.WithDataPointer(new ConcreteDataPointer(value)));
					return ChartLabelFactory.Create(labelNode, valueNode, _textFlowSyntaxRenderer.AsRenderer<TextFlowSyntaxAnnotation>(), _properties);
				});
			}

			// With no label node, or one whose annotation is not a ValueAxisLabelAnnotation, every
			// value yields an empty label.
			return new ChartLabelNumberTemplate(value => Maybe<ChartLabel>.Empty);
		}

		private void InsertAtSortedPosition(PlotVectorBucket bucket)
		{
			var node = _vectorBuckets.First;
			if (node == null)
			{
				_vectorBuckets.AddFirst(bucket);
				return;
			}

			// The list is ascending, so any equal index is met before the first larger one and
			// always throws. For example, inserting 5 into 1,4,7 stops at 7 and gives 1,4,5,7;
			// inserting 9 reaches the end and is appended.
			while (true)
			{
				ThrowIfMatchingIndex(node.Value, bucket);

				if (node.Value.DimensionIndex > bucket.DimensionIndex)
				{
					_vectorBuckets.AddBefore(node, bucket);
					return;
				}

				var next = node.Next;
				if (next == null)
				{
					break;
				}
				node = next;
			}

			_vectorBuckets.AddLast(bucket);
		}

		private static ValueAxisRenderingOptions ResolveRenderingOptions(Plotting.ValueAxisConfiguration axisConfiguration)
		{
			var options = ValueAxisRenderingOptions.None;
			// The flags combine: Markers plus Guidlines gives ClippingMarkers|ClippingLines, and
			// neither gives None.
			if (axisConfiguration.Clipping.HasFlag(Enums.ClippingVisibility.Markers))
			{
				options |= ValueAxisRenderingOptions.ClippingMarkers;
			}
			if (axisConfiguration.Clipping.HasFlag(Enums.ClippingVisibility.Guidlines))
			{
				options |= ValueAxisRenderingOptions.ClippingLines;
			}

			return options;
		}

		private void ThrowIfMatchingIndex(PlotVectorBucket existing, PlotVectorBucket @new)
		{
			if (existing.DimensionIndex == @new.DimensionIndex)
			{
				throw new InvalidOperationException($"Cannot insert a PlotDefinitionBucket with the same {nameof(PlotVectorBucket.DimensionIndex)} as a previous bucket.");
			}
		}

		/// <summary>
		/// Linear scan. GetDefinitionBucket calls CreateNew only after this fails, so the duplicate
		/// check there does not fire on that path.
		/// </summary>
		private bool TryGetExisting(int dimensionIndex, out PlotVectorBucket bucket)
		{
			foreach (var item in _vectorBuckets)
			{
				if (item.DimensionIndex == dimensionIndex)
				{
					bucket = item;
					return true;
				}
			}

			bucket = null;
			return false;
		}

		/// <summary>
		/// Called by the harvester. Gets the existing <see cref="PlotVectorBucket"/> for the <paramref name="chartNode"/>'s vector index, if any. Otherwise, creates a new bucket.
		/// </summary>
		/// <param name="chartNode">The item that will be added to a bucket.</param>
		public void AddNode(ChartHarvestInternalResult chartNode)
		{
			var bucket = GetDefinitionBucket(chartNode.VectorIndex);
			_plotHarvester.AddNode(bucket, chartNode);
		}

		public IValueAxisDefinition CreateValueAxisDefinition()
		{
			var configuration = PlotGroup.ValueAxisConfiguration;
			// Normal and Percent both build a linear axis from the same min, max and major values
			// and differ only in deferToMaximum. Any other axis type throws.
			switch (configuration.AxisType)
			{
				case Modification.Modifiers.Primitives.AxisType.Normal:
					return new LinearValueAxisDefinition(configuration.MinValue, configuration.MaxValue, configuration.MajorValue, deferToMaximum: true);
				case Modification.Modifiers.Primitives.AxisType.Percent:
					return new LinearValueAxisDefinition(configuration.MinValue, configuration.MaxValue, configuration.MajorValue, deferToMaximum: false);
				case Modification.Modifiers.Primitives.AxisType.Funnel:
					return new FunnelAxisDefinition(configuration.MinValue, configuration.MaxValue, configuration.MajorValue);
				default:
					throw new InvalidOperationException($"Unknown axis type: {configuration.AxisType}");
			}
		}

		public ValueAxisStyle CreateValueAxisStyle(ISyntaxNodePath nodePath)
		{
			var width = _properties.ResolveValue<double, LineThicknessProperty>(nodePath);
			var zOrder = _properties.ResolveValue<int, ZOrderProperty>(nodePath);
			var color = _properties.ResolveValue<System.Windows.Media.Color, FillProperty>(nodePath);
			// The resolved position later decides whether this axis is primary or secondary.
			var position = _properties.ResolveValue<Position, PositionProperty>(nodePath);
			var tickmarkPosition = _properties.ResolveValue<Enums.TickmarkPosition, TickmarkPositionProperty>(nodePath);
			return new ValueAxisStyle(color, position, tickmarkPosition, zOrder, width);
		}

		public PlotVectorBucket GetDefinitionBucket(int dimensionIndex)
		{
			if (TryGetExisting(dimensionIndex, out var bucket))
			{
				return bucket;
			}
			return CreateNew(dimensionIndex);
		}

		internal void SetAxis(ISyntaxNodePath nodePath, ValueAxisAnnotation valueAxisAnnotation, ClippingAxisStyle clippingStyle)
		{
			// The axis is stored before its direct label children are registered under the same
			// key.
			_valueAxes[valueAxisAnnotation.ValueAxisKey] = nodePath;
			_clippingAxisStyle = clippingStyle;

			var descendents = nodePath.GetDirectDescendents<ValueAxisLabelAnnotation>();
			foreach (var desc in descendents)
			{
				AddValueAxisLabel(desc);
			}
		}

		internal PlotGroupBuilderResult ToResult()
		{
			// Gridline and axes must be set before this call to appear in the result.
			var plotResults = _plotHarvester.ToResult();
			var valueAxesVisuals = GenerateValueAxisVisuals();
			var gridlineVisual = CreateGridlineVisual();

			return new PlotGroupBuilderResult(plotResults, valueAxesVisuals.Primary, valueAxesVisuals.Secondary, gridlineVisual);
		}
	}
}
