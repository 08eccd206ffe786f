/*
 * Annotates a single character in text, recording the character and its index alongside the
 * producer.
 */
using System;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.Modification.Contexts
{
	public sealed class TextCharacterAnnotation : ISyntaxNodeAnnotation
	{
		public TextCharacterAnnotation(ISyntaxNodeProducer producer, int index, char character)
		{
			Producer = producer ?? throw new ArgumentNullException(nameof(producer));
			// Index is stored as given; no range check ties it to any string length.
			Index = index;
			Character = character;
		}
		public char Character { get; }
		public FilterDomain Domain => FilterDomain.Text;
		public int Index { get; }
		public bool IsFilled { get; }
		public ISyntaxNodeProducer Producer { get; }
	}
}
