/*
 * Exposes a readable and writable reflection setting for supporting objects.
 */
using Dratanor.Office.Augmentation;

namespace Dratanor.PowerPoint.Augmentation
{
	public interface IFeatureReflection
	{
		Reflection Reflection { get; set; }
	}
}
