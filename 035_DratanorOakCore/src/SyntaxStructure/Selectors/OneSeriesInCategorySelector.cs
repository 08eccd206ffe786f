/*
 * Matches nodes inside a plot that has exactly one direct series child with non-empty resolved
 * data text.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Properties;

namespace Dratanor.Oak.Core.SyntaxStructure.Selectors;

/// <summary>
/// Selector the matches when there is one series in category.
/// </summary>
public sealed class OneSeriesInCategorySelector
	: ISyntaxNodeSelector
{
	public bool Accepts(ISyntaxNodePath path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyResolver propertyResolver)
	{
	    // Nodes outside any plot are rejected.
	    var closest = path.GetClosest<IPlotSyntaxAnnotation>();

	    if (closest == null)
	    {
		    return false;
	    }

	    // Series with empty data don't count, so two series where one has empty data give a count
	    // of 1 and match.
	    var seriesCount = closest
		    .GetDirectDescendents<IPlotSeriesAnnotation>()
		    .Select(propertyResolver.ResolveValue<Text, DataProperty>)
		    .Where(x => !x.IsEmpty)
		    .Count();

	    return seriesCount == 1;
	}
}
