/*
 * Text-domain, unfilled annotation for a category label holding a producer, a data pointer and a
 * level that defaults to 0. Instances are immutable: the With methods build copies with one value
 * replaced, and because they go through the constructor, a null pointer or producer still throws.
 */
using System;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.Modification.Contexts
{
	public sealed class CategoryLabelAnnotation : ISyntaxNodeAnnotation, IDataContainer
	{
		public CategoryLabelAnnotation(ISyntaxNodeProducer producer, IDataPointer dataPointer, int level = 0)
		{
			Producer = producer ?? throw new ArgumentNullException(nameof(producer));
			DataPointer = dataPointer ?? throw new ArgumentNullException(nameof(dataPointer));
			Level = level;
		}

		public IDataPointer DataPointer { get; }

		public FilterDomain Domain => FilterDomain.Text;

		public bool IsFilled => false;
		public int Level { get; }
		public ISyntaxNodeProducer Producer { get; }

		/// <summary>
		/// Builds a new instance that keeps this one's Level.
		/// </summary>
		public CategoryLabelAnnotation WithDataPointer(ConcreteDataPointer dataPointer)
		{
			return new CategoryLabelAnnotation(Producer, dataPointer, Level);
		}

		public CategoryLabelAnnotation WithLevel(int level)
		{
			// Keeps producer and pointer; e.g. WithLevel(2) on a level 0 label gives the same
			// pointer at level 2.
			return new CategoryLabelAnnotation(Producer, DataPointer, level);
		}
	}
}
