using System;

namespace Dratanor.Oak.Core.PlotRendering
{
    /// <summary>
    /// Defines rendering options for the value axis.
    /// </summary>
    [Obsolete("Migrate away from this")]
    public enum ValueAxisRenderingOptions
    {
        /// <summary>
        /// Renders minor labels
        /// </summary>
        MinorLabels = 1 << 2,

        /// <summary>
        /// Renders clipping labels
        /// </summary>
        ClippingMarkers = 1 << 3,

        /// <summary>
        /// Renders clipping lines
        /// </summary>
        ClippingLines = 1 << 4,

        /// <summary>
        /// Renders major internal labels
        /// </summary>
        MajorInternalLabels = 1 << 5,

        /// <summary>
        /// Renders major endpoint labels
        /// </summary>
        MajorEndpointLabels = 1 << 6,

        /// <summary>
        /// Renders gridlines
        /// </summary>
        Gridlines = 1 << 8,

        /// <summary>
        /// Renders major labels.
        /// </summary>
        MajorLabels = MajorInternalLabels | MajorEndpointLabels
    }
}
