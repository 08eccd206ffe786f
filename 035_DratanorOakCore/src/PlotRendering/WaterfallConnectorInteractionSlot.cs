/*
 * Which end of a waterfall connector an interaction applies to: From or To.
 */
namespace Dratanor.Oak.Core.PlotRendering;

public enum WaterfallConnectorInteractionSlot
{
    From,

    To,
}
