/*
 * Exposes a readable and writable 3-D setting for supporting objects.
 */
namespace Dratanor.PowerPoint.Augmentation
{
	public interface IFeatureThreeD
	{
		ThreeD ThreeD { get; set; }
	}
}
