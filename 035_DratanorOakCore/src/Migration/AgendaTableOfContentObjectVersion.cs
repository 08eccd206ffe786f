/*
 * Holds a single RenderSvg flag, and its nested serializer builds the record by registering that
 * flag as member 0.
 */
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Migration;


public sealed record class AgendaTableOfContentObjectVersion(bool RenderSvg)
{
	public sealed class Serializer : CompositeSerializer<AgendaTableOfContentObjectVersion>
	{
		protected override void Configure()
		{
			base.SkipConstructor = true;

			RegisterMember<bool>(0, nameof(RenderSvg));
		}
	}
}
