/*
 * Declares a contract whose implementers expose one read-only Placement value.
 */
using Dratanor.Oak.Core.PlotRendering;

namespace Dratanor.Oak.UI.Gizmos
{
   public interface IInteractionSlot
   {
      ILevelDifferencePlacement Placement { get; }
   }
}
