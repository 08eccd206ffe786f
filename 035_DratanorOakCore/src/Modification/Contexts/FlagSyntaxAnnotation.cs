/*
 * Annotates a graphics node that shows a flag for a data value, keeping the producer, the pointer
 * to that value and the flag definition; through DataPointer it also serves as a data container.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.Modification.Contexts
{
	public sealed class FlagSyntaxAnnotation : ISyntaxNodeAnnotation, IDataContainer
	{
		public FlagSyntaxAnnotation(ISyntaxNodeProducer producer, IDataPointer dataPointer, ModableFlag modableFlag, bool showTextOnNoFlagMatch)
		{
			// Producer, data pointer and flag must be non-null; any null throws
			// ArgumentNullException before the object is usable.
			Producer = producer ?? throw new ArgumentNullException(nameof(producer));
			DataPointer = dataPointer ?? throw new ArgumentNullException(nameof(dataPointer));
			ModableFlag = modableFlag ?? throw new ArgumentNullException(nameof(modableFlag));
			ShowTextOnNoFlagMatch = showTextOnNoFlagMatch;
		}

		public IDataPointer DataPointer { get; }
		public FilterDomain Domain => FilterDomain.Graphics;
		public bool IsFilled { get; } = true;
		public ModableFlag ModableFlag { get; }
		public ISyntaxNodeProducer Producer { get; }
		public bool ShowTextOnNoFlagMatch { get; }
	}
}
