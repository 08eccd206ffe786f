/*
 * Graphics annotation for an icon that points at its data; it is filled by default and rejects a
 * null producer or data pointer with ArgumentNullException.
 */
using Dratanor.Oak.Core.Filtering;

namespace Dratanor.Oak.Core.SyntaxStructure.Annotations;

public sealed class IconSyntaxAnnotation : IGraphicsSyntaxAnnotation
{
	public IconSyntaxAnnotation(ISyntaxNodeProducer producer, IDataPointer dataPointer)
	{
		Producer = producer ?? throw new ArgumentNullException(nameof(producer));
		DataPointer = dataPointer ?? throw new ArgumentNullException(nameof(dataPointer));
	}

	public IDataPointer DataPointer { get; }
	public FilterDomain Domain => FilterDomain.Graphics;

	public bool IsFilled { get; } = true;

	public ISyntaxNodeProducer Producer { get; }
}
