using System.Diagnostics.CodeAnalysis;

using Dratanor.Oak.Core.Plotting;

namespace Dratanor.Oak.Core.PlotRendering;
/// <summary>
/// Record keeping clipping state and locations.
/// </summary>
public sealed class ClippingTracker
{
  /// <summary>
  /// Bit flags that only accumulate; nothing here clears them, so a tracker is used for one pass.
  /// </summary>
  private ClippingLocation _locations;
  /// <summary>
  /// Enumeration representing where clipping happens.
  /// </summary>
  public ClippingLocation Locations { get { return _locations; } }
  /// <summary>
  /// Gets whether any clipping has been recorded.
  /// </summary>
  public bool IsClipped { get { return _locations != 0; } }
  /// <summary>
  /// Gets whether any clipping has been recorded at the specified location.
  /// </summary>
  public bool IsClippedAt(ClippingLocation location)
  {
    // True only when every flag in the argument is set, so a combined location needs all its parts
    // registered, and passing zero always returns true.
    return (_locations & location) == location;
  }
  /// <summary>
  /// Registers clipping.
  /// </summary>
  public void RegisterClipping(ClippingLocation location)
  {
    // Registering the same location twice changes nothing.
    _locations |= location;
  }
}
