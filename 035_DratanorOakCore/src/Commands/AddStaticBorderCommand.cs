using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Modification.Styling;

namespace Dratanor.Oak.Core.Commands;

/// <summary>
/// Draws the given edges of the cells that CustomizationTarget picks, in the given style.
/// </summary>
public sealed record AddStaticBorderCommand(PageObjectKey TableObjectKey, IStaticCustomizationTarget CustomizationTarget, RangeBorderEdges Edges, StaticBorderStyle Style);
