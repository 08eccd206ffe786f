/*
 * Serializes List<TItem> by registering it with the composite base as a collection.
 */
using System.Collections.Generic;

namespace Dratanor.Serialization.Serializers;

internal sealed class ListSerializer<TItem> : Composites.CompositeSerializer<List<TItem>>
{
	protected override void Configure()
	{
		RegisterAsCollection();
	}
}
