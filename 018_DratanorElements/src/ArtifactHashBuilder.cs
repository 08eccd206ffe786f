/*
 * Builds a content hash for render artifacts. Each Write overload serializes one value into an
 * in-memory stream through a BinaryWriter, and ToResult hashes the bytes with MurmurHash3 seeded
 * with 0. Composite values such as path geometries, fonts, brushes and figures break down into
 * primitive writes, so the hash depends on both the values and the order of the calls. Equal write
 * sequences give equal hashes. Doubles are rounded to two decimals first, so tiny floating-point
 * differences do not change the result.
 */
using System;
using System.IO;
using System.Text;
using Dratanor.Elements.Primitives;
using Dratanor.Library.Cryptography;
using Dratanor.Library.Extensions;
using Dratanor.Library.Geometry;
using Dratanor.Library.Serializable.Typography;
using Grunt.Chromatics;

namespace Dratanor.Elements;

public class ArtifactHashBuilder : IDisposable
{
    /// <summary>
    /// Owns the bytes that ToResult hashes. Every Write goes here through _writer.
    /// </summary>
    private readonly MemoryStream _ms;
    private readonly Vector _offset;
    private readonly BinaryWriter _writer;

    public ArtifactHashBuilder(Point offset)
    {
        _ms = new MemoryStream();
        _writer = new BinaryWriter(_ms, Encoding.UTF8);
        // Points and rectangles are written relative to it, so the same artifact drawn at another
        // offset hashes alike.
        _offset = (Vector)offset;
    }

    /// <summary>
    /// Only the stream is disposed; the writer merely wraps it.
    /// </summary>
    public void Dispose()
    {
        _ms.Dispose();
    }

    /// <summary>
    /// The result depends only on the bytes written so far and the fixed seed 0.
    /// </summary>
    public string ToResult()
    {
        return new MurmurHash3(0u).ComputeStringHash(_ms.AsSpan());
    }

    public void Write(bool value)
    {
        _writer.Write(value);
    }

    public void Write(byte value)
    {
        _writer.Write(value);
    }

    public void Write(byte[] value)
    {
        // BinaryWriter writes the raw bytes with no length prefix. A null array throws
        // ArgumentNullException.
        _writer.Write(value);
    }

    public void Write(Color value)
    {
        // Writes the colour channels in A, R, G, B order.
        _writer.Write(value.A);
        _writer.Write(value.R);
        _writer.Write(value.G);
        _writer.Write(value.B);
    }

    public void Write(double value)
    {
        // Rounding to two decimals makes near-equal values hash alike. For example, 10.123 and
        // 10.1249 both write 10.12.
        _writer.Write(Math.Round(value, 2));
    }

    public void Write(Enum value)
    {
        // Writes the enum's numeric value as a 32-bit int, so renaming a member does not change
        // the hash but renumbering it does.
        _writer.Write(Convert.ToInt32(value));
    }

    public void Write(VectorPath.Figure figure)
    {
        // Writes both flags before the segments, and no segment count.
        Write(figure.IsClosed);
        Write(figure.IsFilled);
        foreach (VectorPath.ISegment segment in figure.Segments)
        {
            Write(segment);
        }
    }

    public void Write(float value)
    {
        // Widening to double routes floats through the same two-decimal rounding.
        Write((double)value);
    }

    public void Write(HatchBrush brush)
    {
        Write(brush.ForegroundColor);
        Write(brush.BackgroundColor);
        Write(brush.Style);
    }

    public void Write(IBrush value)
    {
        // Dispatches to the concrete brush overload. A null brush or any other brush type throws
        // NotSupportedException; a null brush shows as "<null>" in the message.
        switch (value)
        {
            case SolidColorBrush solidColorBrush:
                Write(solidColorBrush);
                break;
            case HatchBrush hatchBrush:
                Write(hatchBrush);
                break;
            default:
                throw new NotSupportedException("Unsupported brush: " + (value == null ? "<null>" : value.GetType().ToString()));
        }
    }

    public void Write(ImmutableFont font)
    {
        Write(font.Size);
        Write(font.Typeface);
    }

    public void Write(ImmutableFontFamily fontFamily)
    {
        // Uses the invariant-culture family name, so the hash does not depend on the current UI
        // culture.
        Write(fontFamily.GetName(System.Globalization.CultureInfo.InvariantCulture));
    }

    public void Write(ImmutableTypeface typeface)
    {
        Write(typeface.FontFamily);
        // Only italic versus not-italic is recorded, so every other style writes the same false.
        Write(typeface.FontStyle == FontStyles.Italic);
        Write(typeface.FontWeight.Weight);
        Write(typeface.Strikethrough);
        Write(typeface.Underline);
    }

    public void Write(int value)
    {
        _writer.Write(value);
    }

    public void Write(VectorPath.ISegment segment)
    {
        // Writes segment coordinates as given, without subtracting the builder offset, unlike
        // Write(Point).
        void WriteLocalPoint(Point value)
        {
            Write(value.X);
            Write(value.Y);
        }

        switch (segment)
        {
            case VectorPath.ArcSegment arcSegment:
                WriteLocalPoint(arcSegment.StartPoint);
                WriteLocalPoint(arcSegment.EndPoint);
                Write(arcSegment.IsLargeArc);
                Write(arcSegment.RotationAngle);
                Write(arcSegment.Size);
                Write(arcSegment.SweepDirection);
                break;
            case VectorPath.BezierSegment bezierSegment:
                WriteLocalPoint(bezierSegment.StartPoint);
                WriteLocalPoint(bezierSegment.ControlPoint1);
                WriteLocalPoint(bezierSegment.ControlPoint2);
                WriteLocalPoint(bezierSegment.EndPoint);
                break;
            case VectorPath.LineSegment lineSegment:
                WriteLocalPoint(lineSegment.StartPoint);
                WriteLocalPoint(lineSegment.EndPoint);
                break;
            case VectorPath.QuadraticBezierSegment quadraticBezierSegment:
                WriteLocalPoint(quadraticBezierSegment.StartPoint);
                WriteLocalPoint(quadraticBezierSegment.ControlPoint);
                WriteLocalPoint(quadraticBezierSegment.EndPoint);
                break;
            default:
                throw new NotSupportedException($"Unsupported segment: {segment.GetType()}");
        }
    }

    public void Write(Line line)
    {
        foreach (float value in line.Definition)
        {
            Write(value);
        }
    }

    public void Write(VectorPath.MultiPathData pathGeometry)
    {
        // Writes the overall size first, then each child's fill, path, join, stroke colour and
        // width, in that order.
        Write(pathGeometry.Size);
        foreach (VectorPath.MultiPathDataItem item in pathGeometry.Children)
        {
            Write(item.Color);
            Write(item.PathData);
            Write(item.PenLineJoin);
            Write(item.StrokeColor);
            Write(item.StrokeWidth);
        }
    }

    public void Write(VectorPath.MultiPathGeometry pathGeometry)
    {
        Write(pathGeometry.Size);
        foreach (VectorPath.MultiPathGeometryItem item in pathGeometry.Children)
        {
            Write(item.Color);
            Write(item.PathGeometry);
            Write(item.PenLineJoin);
            Write(item.StrokeColor);
            Write(item.StrokeWidth);
        }
    }

    public void Write(VectorPath.PathData pathData)
    {
        // Only the fill rule and the raw path string are written; the PathData width and height
        // are not.
        Write(pathData.FillRule);
        Write(pathData.Data);
    }

    public void Write(VectorPath.PathGeometry pathGeometry)
    {
        Write(pathGeometry.FillRule);
        foreach (VectorPath.Figure figure in pathGeometry.Figures)
        {
            Write(figure);
        }
    }

    public void Write(Pen pen)
    {
        Write(pen.Color);
        Write(pen.Thickness);
    }

    public void Write(Point value)
    {
        // For example, with offset (100, 50), point (110, 60) writes 10 and 10.
        var local = value - _offset;
        Write(local.X);
        Write(local.Y);
    }

    public void Write(Rectangle value)
    {
        // Only the top-left corner goes through the offset; width and height are written
        // unchanged.
        Write(new Point(value.X, value.Y));
        Write(value.Width);
        Write(value.Height);
    }

    public void Write(ReadOnlySpan<byte> value)
    {
        _writer.Write(value);
    }

    public void Write(Size originalSize)
    {
        Write(originalSize.Width);
        Write(originalSize.Height);
    }

    public void Write(SolidColorBrush brush)
    {
        Write(brush.Color);
    }

    public void Write(string value)
    {
        // BinaryWriter writes a length-prefixed string in the UTF-8 encoding chosen in the
        // constructor. A null string throws.
        _writer.Write(value);
    }

    public void Write(Thickness value)
    {
        // The four edges go straight to the writer rather than through Write(double), so this
        // class applies no rounding to them.
        _writer.Write(value.Left);
        _writer.Write(value.Top);
        _writer.Write(value.Right);
        _writer.Write(value.Bottom);
    }
}
