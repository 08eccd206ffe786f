/*
 * Matches nodes inside a plot when more than one of its direct series children has non-empty
 * resolved data text.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Properties;

namespace Dratanor.Oak.Core.SyntaxStructure.Selectors;

/// <summary>
/// Selector the matches when there is more than one series in category.
/// </summary>
public sealed class MoreThanOneSeriesInCategorySelector
	: ISyntaxNodeSelector
{
	public bool Accepts(ISyntaxNodePath path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyResolver propertyResolver)
	{
	    // Without an enclosing plot there is nothing to count.
	    var closest = path.GetClosest<IPlotSyntaxAnnotation>();

	    if (closest == null)
	    {
		    return false;
	    }

	    // Three series whose data texts are non-empty, empty and non-empty count as 2, which
	    // passes. Empty series never add to the count.
	    var seriesCount = closest
		    .GetDirectDescendents<IPlotSeriesAnnotation>()
		    .Select(propertyResolver.ResolveValue<Text, DataProperty>)
		    .Where(x => !x.IsEmpty)
		    .Count();

	    return seriesCount > 1;
	}
}
