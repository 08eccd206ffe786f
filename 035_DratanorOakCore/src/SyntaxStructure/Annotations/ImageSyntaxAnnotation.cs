/*
 * Image annotation that exposes its image data through IDataContainer's DataPointer; it is filled,
 * sits in the Graphics domain, and both constructor arguments throw ArgumentNullException when
 * null.
 */
using Dratanor.Oak.Core.Filtering;

namespace Dratanor.Oak.Core.SyntaxStructure.Annotations;

public sealed class ImageSyntaxAnnotation : ISyntaxNodeAnnotation, IDataContainer
{
	public ImageSyntaxAnnotation(ISyntaxNodeProducer producer, IDataPointer dataPointer)
	{
		Producer = producer ?? throw new ArgumentNullException(nameof(producer));
		DataPointer = dataPointer ?? throw new ArgumentNullException(nameof(dataPointer));
	}

	public IDataPointer DataPointer { get; }
	public FilterDomain Domain => FilterDomain.Graphics;

	public bool IsFilled { get; } = true;

	public ISyntaxNodeProducer Producer { get; }
}
