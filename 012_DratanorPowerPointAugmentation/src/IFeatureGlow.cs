/*
 * Exposes a readable and writable glow setting for supporting objects.
 */
namespace Dratanor.PowerPoint.Augmentation
{
	public interface IFeatureGlow
	{
		Glow Glow { get; set; }
	}
}
