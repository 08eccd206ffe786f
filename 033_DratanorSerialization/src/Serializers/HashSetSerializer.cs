/*
 * Serializes HashSet<T> by registering it with the composite base as a collection.
 */
using System.Collections.Generic;

namespace Dratanor.Serialization.Serializers;

internal sealed class HashSetSerializer<T> : Composites.CompositeSerializer<HashSet<T>>
{
	protected override void Configure()
	{
		RegisterAsCollection();
	}
}
