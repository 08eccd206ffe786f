/*
 * Gives a design's slide master as an IMaster.
 */
namespace Dratanor.PowerPoint {
    public interface IDesign {
		IMaster SlideMaster { get; }
    }
}
