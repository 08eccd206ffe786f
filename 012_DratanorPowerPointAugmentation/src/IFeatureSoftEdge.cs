/*
 * Exposes a readable and writable soft edge setting for supporting objects.
 */
using Dratanor.Office.Augmentation;

namespace Dratanor.PowerPoint.Augmentation
{
	public interface IFeatureSoftEdge
	{
		SoftEdge SoftEdge { get; set; }
	}
}
