/*
 * Serializes ObservableCollection<TItem> through the composite base; Configure registers no
 * members and no collection handling.
 */
using System.Collections.ObjectModel;
using Dratanor.Serialization.Composites;

namespace Dratanor.Serialization.Serializers;

internal sealed class ObservableCollectionSerializer<TItem> : CompositeSerializer<ObservableCollection<TItem>>
{
	protected override void Configure()
	{
	}
}
