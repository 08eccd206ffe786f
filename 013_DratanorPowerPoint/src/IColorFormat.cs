/*
 * Exposes a color as a single readable and writable integer named BGR.
 */
namespace Dratanor.PowerPoint {
	public interface IColorFormat {
		int BGR { get; set; }
    }
}
