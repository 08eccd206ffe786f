/*
 * Exposes a count of adjustment values and float read and write access by integer index.
 */
namespace Dratanor.PowerPoint {
	public interface IAdjustments {
		int Count { get; }
		float this[int index] { get; set; }
	}
}
