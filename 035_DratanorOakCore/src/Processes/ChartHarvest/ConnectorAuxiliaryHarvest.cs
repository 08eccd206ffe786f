/*
 * Collects, for each vector dimension index, the first auxiliary node path seen for any data point
 * in that dimension, then turns each stored path into a connector auxiliary result. Add is called
 * repeatedly while harvesting. ToResults then yields one result per cached index lazily, resolving
 * fill colour and z-order from the node path and tagging each result with the annotation's plot
 * group.
 */
using System;
using System.Collections.Generic;
using Dratanor.Oak.Core.Modification.Contexts;
using Dratanor.Oak.Core.PlotRendering;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;

namespace Dratanor.Oak.Core.Processes.ChartHarvest
{
	public sealed class ConnectorAuxiliaryHarvest : IAuxiliaryHarvest
	{
		private readonly ConnectorAuxiliaryAnnotation _annotation;
		private readonly ISyntaxPackageResult _properties;
		/// <summary>
		/// Keyed by VectorDimensionIndex, so each dimension index maps to exactly one auxiliary
		/// node path.
		/// </summary>
		private Dictionary<int, ISyntaxNodePath> _cache = new Dictionary<int, ISyntaxNodePath>();

		public ConnectorAuxiliaryHarvest(ConnectorAuxiliaryAnnotation annotation, ISyntaxPackageResult properties)
		{
			_annotation = annotation ?? throw new ArgumentNullException(nameof(annotation));
			_properties = properties ?? throw new ArgumentNullException(nameof(properties));
		}

		public IAuxiliarySyntaxAnnotation Annotation => _annotation;

		void IAuxiliaryHarvest.Add(ISyntaxNodePath auxiliarySyntaxNodePath, ICategoryInternalResult categoryResult)
		{
			foreach (var cat in categoryResult.DataPoints)
			{
				var key = cat.VectorDimensionIndex;
				// The first path wins: if two categories both have data points at index 3, the
				// later Add leaves the earlier path in place.
				if (!_cache.ContainsKey(key))
				{
					_cache.Add(key, auxiliarySyntaxNodePath);
				}
			}
		}

		IEnumerable<AuxiliaryInternalResult> IAuxiliaryHarvest.ToResults(IPlotDefinitionResult plotDefinitionResult)
		{
			// Results are produced on enumeration, so calling Add while they are being enumerated
			// makes the dictionary enumeration throw.
			foreach (var item in _cache)
			{
				var key = item.Key;
				var auxNode = item.Value;

				var color = _properties.ResolveValue<System.Windows.Media.Color, FillProperty>(auxNode);
				var zorder = _properties.ResolveValue<int, ZOrderProperty>(auxNode);
				var connector = new ConnectorAuxiliary(new SyntaxNodeIdentifier(_annotation.Producer, auxNode), color, zorder);
				yield return new AuxiliaryInternalResult(_annotation.PlotGroupAnnotation, key, connector);
			}
		}
	}
}
