/*
 * Full-height row span whose count and end equal the worksheet row count.
 */
using Dratanor.Serialization.Composites;

namespace Dratanor.Data.Primitives;

public sealed class FullRowSpan : FullSpan, IRowDimensionSpan
{
	/// <summary>
	/// Row indices run 1..1,048,576.
	/// </summary>
	protected override int MaxSpan => 1_048_576;

	public FullRowSpan() { }

	public class Serializer : CompositeSerializer<FullRowSpan>
	{
		protected override void Configure()
			=> SkipConstructor = true;
	}
}
