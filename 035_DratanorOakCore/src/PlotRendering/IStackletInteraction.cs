/*
 * An interaction on a stacklet; the only thing it reports is whether it is available.
 */
namespace Dratanor.Oak.Core.PlotRendering;

public interface IStackletInteraction
{
    bool IsAvailable { get; }
}
