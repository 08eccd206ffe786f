/*
 * Filled header-underline annotation that belongs to both the Graphics and Text filter domains at
 * once, unlike HeaderUnderlinedSyntaxAnnotation.
 */
using Dratanor.Oak.Core.Filtering;

namespace Dratanor.Oak.Core.SyntaxStructure.Annotations;

public sealed class HeaderUnderlinedGraphicsSyntaxAnnotation : ISyntaxNodeAnnotation
{
	public FilterDomain Domain => FilterDomain.Graphics | FilterDomain.Text;
	public bool IsFilled { get; } = true;

	public HeaderUnderlinedGraphicsSyntaxAnnotation(ISyntaxNodeProducer producer)
	{
		Producer = producer ?? throw new ArgumentNullException(nameof(producer));
	}

	public ISyntaxNodeProducer Producer { get; }
}
