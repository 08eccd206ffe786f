/*
 * Declares a static extensions class for auto shape transformations that holds no members.
 */
using Dratanor.Office;

namespace Dratanor.PowerPoint.Extensions {
	public static class AutoShapeTransformationExtensions {
	}
}
