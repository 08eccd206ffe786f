/*
 * Annotates a filled image node in the graphics domain and exposes, as a data container, the
 * pointer to the data it shows; a null producer or pointer throws.
 */
using System;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.Modification.Contexts
{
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
}
