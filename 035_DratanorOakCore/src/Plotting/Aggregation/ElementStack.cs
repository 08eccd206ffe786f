/*
 * Bundles a sequence of elements with an anchor point and a virtual rectangle given by position
 * and size. All values are set once in the constructor and exposed read-only.
 */
using System.Collections.Generic;
using Dratanor.Elements;
using AnchorPoint = Dratanor.Elements.Panels.AnchoredCanvas.AnchorPoint;

namespace Dratanor.Oak.Core.Plotting.Aggregation;

public class ElementStack
{
  public ElementStack( IEnumerable<Element> elements, AnchorPoint anchorPoint, double virtualX, double virtualY, double virtualWidth, double virtualHeight )
  {
    // Only a null sequence is rejected. The sequence is stored by reference and not enumerated.
    // The numbers are kept as given, so a negative width or height passes through.
    Elements = elements ?? throw new System.ArgumentNullException( nameof(elements) );
    AnchorPoint = anchorPoint;
    VirtualX = virtualX;
    VirtualY = virtualY;
    VirtualWidth = virtualWidth;
    VirtualHeight = virtualHeight;
  }

  public AnchorPoint AnchorPoint { get; }
  public IEnumerable<Element> Elements { get; }
  public double VirtualHeight { get; }
  public double VirtualWidth { get; }
  public double VirtualX { get; }
  public double VirtualY { get; }
}
