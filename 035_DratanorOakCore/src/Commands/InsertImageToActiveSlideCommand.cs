/*
 * Command carrying an image file path and the bounds to insert it at.
 */
using Dratanor.Library.Geometry;

namespace Dratanor.Oak.Core.Commands
{
  public sealed record InsertImageToActiveSlideCommand(string FilePath, Rectangle Bounds);
}
