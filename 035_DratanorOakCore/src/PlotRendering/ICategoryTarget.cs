/*
 * Interaction targets tied to a category. The model side identifies the category by structure key,
 * and the UI side by index.
 */
using Dratanor.Oak.Core.Tables;

namespace Dratanor.Oak.Core.PlotRendering;

public interface ICategoryTarget : IInteractionTarget
{
    StructureDimensionKey Category { get; }
}

public interface ICategoryTargetUI : IInteractionTargetUI
{
    int CategoryIndex { get; }
}
