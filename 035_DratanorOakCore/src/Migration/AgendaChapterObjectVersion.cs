/*
 * Holds a single RenderSvg flag, and its nested serializer builds the record by registering that
 * flag as member 0.
 */
using Dratanor.Serialization;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Migration
{
	public sealed record class AgendaChapterObjectVersion(bool RenderSvg)
	{
		public sealed class Serializer : CompositeSerializer<AgendaChapterObjectVersion>
		{
			protected override void Configure()
			{
				base.SkipConstructor = true;

				// Member index 0 identifies RenderSvg in the serialized form.
				RegisterMember<bool>(0, nameof(RenderSvg));
			}
		}
	}
}
