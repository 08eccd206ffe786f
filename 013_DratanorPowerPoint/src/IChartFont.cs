/*
 * Reads chart font bold, color, italic and size, all as untyped objects.
 */
namespace Dratanor.PowerPoint {
    public interface IChartFont {
		object Bold {get; }

		object Color {get; }

		object Italic { get; }

		object Size {get; }
    }
}
