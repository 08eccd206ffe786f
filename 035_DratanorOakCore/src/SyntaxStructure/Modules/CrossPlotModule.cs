/*
 * Links plot nodes with the PlotCrossAnnotation nodes that describe them, working in both
 * directions from the tree root. One method goes from a plot to the auxiliaries under its cross
 * node. The other goes from a cross node, or any node beneath one, to the plots it describes.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;

namespace Dratanor.Oak.Core.SyntaxStructure.Modules;

public static class CrossPlotModule
{
	public static IEnumerable<SyntaxNodePath<IAuxiliarySyntaxAnnotation>> CrossAuxiliariesForPlot<T>(SyntaxNodePath<T> path) where T : IPlotSyntaxAnnotation
	{
		var root = path.GetRoot();
		foreach (var crossPath in root.GetDescendents<PlotCrossAnnotation>(-1))
		{
			var crossAnnotation = crossPath.Annotation;

			// A cross node is used only if its producer, plot definition key and vector key all
			// equal the plot's; otherwise it is skipped.
			if (path.Annotation.Producer != crossAnnotation.Producer)
				continue;

			if (path.Annotation.Owner.PlotDefinitionKey != crossAnnotation.PlotDefinitionKey)
				continue;

			if (path.GetPlotVectorKey() != crossAnnotation.VectorKey)
				continue;

			// Only the first matching cross node is used, in descendant order; any later matches
			// are ignored.
			return crossPath.GetDescendents<IAuxiliarySyntaxAnnotation>(-1);
		}

		// Gives an empty sequence when no cross node matches.
		return [];
	}

	public static IEnumerable<SyntaxNodePath<IPlotSyntaxAnnotation>> PlotNodesForCross(ISyntaxNodePath path)
	{
		Func<SyntaxNodePath<IPlotSyntaxAnnotation>, bool>? isMatchingPlot = null;
		// Walks up to the root and never inspects the root's own annotation; each cross found
		// replaces the predicate, so the one nearest the root decides.
		while (path.Parent != null)
		{
			var nodeAnnotation = path.Current.Annotation;
			if (nodeAnnotation is PlotCrossAnnotation crossAnnotation)
			{
				isMatchingPlot = p =>
				{
					if (p.Annotation.Producer == crossAnnotation.Producer)
					{
						if (p.Annotation.PlotKind == crossAnnotation.PlotKind)
						{
							if (p.Annotation.ValueAxisConfiguration.ValueAxisKey == crossAnnotation.ValueAxisKey)
							{
								var vK = p.GetPlotVectorKey();
								// Two null vector keys count as a match.
								if (vK == null && crossAnnotation.VectorKey == null)
									return true;
								else
									return vK == crossAnnotation.VectorKey;
							}
						}
					}

					return false;
				};
			}

			path = path.Parent;
		}

		// After the loop, path is the root, so matching plots are searched tree-wide; with no
		// cross ancestor the result is empty.
		return isMatchingPlot != null ? path.GetDescendents<IPlotSyntaxAnnotation>(-1).Where(x => isMatchingPlot(x)) : [];
	}
}
