using System.Diagnostics.CodeAnalysis;

using Grunt.Chromatics;

using Dratanor.Elements.Primitives;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Elements;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Properties;

namespace Dratanor.Oak.Core.PlotRendering;
/// <summary>
/// Style object for clipping axis rendering
/// </summary>
public sealed class ClippingAxisStyle
{
  /// <summary>
  /// Gets the default clipping axis style.
  /// </summary>
  public static ClippingAxisStyle Default { get { return new ClippingAxisStyle(Color.FromArgb(255, 229, 62, 62), 1.0, new Line(2f, 3f), 0, true); } }
  /// <summary>
  /// Gets the style representing no clipping axis rendering.
  /// </summary>
  public static ClippingAxisStyle None { get { return new ClippingAxisStyle(Colors.Transparent, 0.0, Line.Solid, 0, false); } }

  /// <summary>
  /// Gets the color to render the clipping axis with.
  /// </summary>
  public Color LineColor { get; }
  /// <summary>
  /// Gets the line to render the clipping axis with.
  /// </summary>
  public Line Line { get; }
  /// <summary>
  /// Gets the thickness of the line to render the clipping axis with.
  /// </summary>
  public double LineThickness { get; }
  /// <summary>
  /// Gets the <see cref="ISyntaxNodePath"/> the style corresponds to.
  /// </summary>
  public ISyntaxNodePath? NodePath { get; }
  /// <summary>
  /// Gets whether to show the marker for the clipping axis or not.
  /// </summary>
  public bool ShowMarker { get; }
  /// <summary>
  /// Gets the z-order to render the marker with.
  /// </summary>
  public int ZOrder { get; }

  /// <summary>
  /// Constructs a new instance of <see cref="ClippingAxisStyle"/>.
  /// </summary>
  public ClippingAxisStyle(Color lineColor, double lineThickness, Line line, int zOrder, bool showMarker, ISyntaxNodePath? nodePath = null)
  {
    // Assigned as given; a thickness of 0.0 is what the None style uses alongside a transparent
    // color and a hidden marker.
    LineColor = lineColor;
    LineThickness = lineThickness;
    Line = line;
    ZOrder = zOrder;
    ShowMarker = showMarker;
    // Left null by Default and None, so those styles are bound to no node path.
    NodePath = nodePath;
  }
}
