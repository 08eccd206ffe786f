
namespace Dratanor.Oak.Core.PlotRendering.Modules
{
    public static class ClippingModule
    {
        private const double c_clippingThreshold = 1e-6;

        /// <summary>
        ///     Calculates the clipping based on the location. If the plot calculated clipping will either return None, Maximum, or Minimum.
        /// </summary>
        public static ClippingLocation CalculateClipping(double x, PlotGuides plotGuides)
        {
            // A value must exceed the maximum by more than 1e-6 to clip, so rounding noise at the
            // limit (e.g. 10.0000001 against 10) stays unclipped.
            if(x > plotGuides.Maximum + c_clippingThreshold)
                return ClippingLocation.Maximum;

            // Maximum is checked first, so if the limits are inverted a value beyond both reports
            // Maximum.
            if(x < plotGuides.Minimum - c_clippingThreshold)
                return ClippingLocation.Minimum;

            return ClippingLocation.None;
        }
    }
}
