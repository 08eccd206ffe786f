/*
 * Exposes a readable and writable shadow setting for supporting objects.
 */
namespace Dratanor.PowerPoint.Augmentation
{
	public interface IFeatureShadow
	{
		Shadow Shadow { get; set; }
	}
}
