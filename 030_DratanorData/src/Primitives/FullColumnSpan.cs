using Dratanor.Serialization.Composites;

namespace Dratanor.Data.Primitives;

public sealed class FullColumnSpan : FullSpan, IColumnDimensionSpan
{
	/// <summary>
	/// The number of worksheet columns, so column indices run 1..16,384.
	/// </summary>
	protected override int MaxSpan => 16_384;

	public FullColumnSpan() { }

	public class Serializer : CompositeSerializer<FullColumnSpan>
	{
		protected override void Configure()
			=> SkipConstructor = true;
	}
}
