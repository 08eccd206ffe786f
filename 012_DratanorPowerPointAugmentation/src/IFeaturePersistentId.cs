/*
 * Exposes a read-only Guid that persistently identifies the implementing object.
 */
using System;

namespace Dratanor.PowerPoint.Augmentation
{
	public interface IFeaturePersistentId
	{
		Guid PersistentId { get; }
	}
}
