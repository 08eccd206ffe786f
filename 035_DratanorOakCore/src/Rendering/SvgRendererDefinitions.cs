/*
 * Gathers the reusable SVG definitions that a set of render artifacts needs, so the markup for
 * each element can point to them by id. BuildAndAppendDefinitions walks the artifacts once. It
 * registers hatch brushes, path geometries and images in dictionaries that map each to an
 * incrementing id, and it writes each new font style into a style element as soon as it is seen.
 * After the walk it writes one defs block holding patterns, paths or groups, and image symbols.
 * The Append*DefinitionId methods rebuild those ids from a letter prefix, the nonce and the hex
 * id, so they depend on the build having registered the item first.
 */
using System.Runtime.CompilerServices;
using System.Text;
using Dratanor.Elements;
using Dratanor.Elements.Artifacts;
using Dratanor.Elements.Primitives;
using Dratanor.Elements.VectorPath;
using Dratanor.Library;
using Dratanor.Library.Extensions;
using Dratanor.Library.Geometry;
using Dratanor.Library.Serializable.Immutability;

namespace Dratanor.Oak.Core.Rendering;

public sealed class SvgRendererDefinitions
{
    /// <summary>
    /// The default nonce is a random five-character string, and it is written into every definition
    /// id.
    /// </summary>
    public SvgRendererDefinitions(ISvgFontNameGenerator fontNameGenerator) : this(fontNameGenerator, RandomGenerator.String(5)) { }
    public SvgRendererDefinitions(ISvgFontNameGenerator fontNameGenerator, string nonce)
    {
        _fontNameGenerator = fontNameGenerator;
        _brushes = [];
        _fontStyles = [];
        _paths = [];
        _images = [];
        _nonce = nonce;
    }

    /// <summary>
    /// Maps each registered hatch brush to its id, in order of first appearance. Entries stay until
    /// Clear.
    /// </summary>
    private readonly Dictionary<IBrush, int> _brushes;
    private readonly ISvgFontNameGenerator _fontNameGenerator;
    private readonly Dictionary<int, int> _fontStyles; // Key: FontStyleDefinition.GetHashCode(), Value: Incrementing ID
    private readonly Dictionary<IPathGeometry, int> _paths;
    /// <summary>
    /// Keyed by the image hash, so repeated images share one symbol. The value holds the bytes, the
    /// id and the width-to-height ratio.
    /// </summary>
    private readonly Dictionary<ImmutableByteArray, (ImmutableByteArray Content, int ImageId, double AspectRatio)> _images;

    /// <summary>
    /// Replaced with a new random value by Clear, so ids written after a reset differ from the
    /// earlier ones.
    /// </summary>
    internal string _nonce;

    /// <summary>
    /// Only HatchBrush produces output: a 20 by 20 user-space tile with a background rect and
    /// diagonal foreground strokes. Any other brush appends nothing.
    /// </summary>
    private StringBuilder AppendBrush(StringBuilder sb, IBrush brush)
    {
        switch (brush)
        {
            case HatchBrush hatch:
                sb.Append($"<pattern id=\"");
                AppendBrushDefinitionId(sb, hatch);
                sb.Append($"\" viewBox=\"0,0,20,20\" width=\"20\" height=\"20\" patternUnits=\"userSpaceOnUse\">");
                sb.Append('\n');

                sb.Append("<rect width=\"20\" height=\"20\" fill=\"")
                    .AppendColorRgba(hatch.BackgroundColor)
                    .Append($"\"/>\n");
                sb.Append("<path d=\"M-1,4 L4,-1 M-1,9 L11,-3 M-1,14 L14,-1 M-1,19 L19,-1 M2,21 L21,2 M7,21 L21,7 M12,21 L21,12 M17,21 L21,17\" stroke=\"")
                    .AppendRgbHex(hatch.ForegroundColor)
                    .Append("\" stroke-width=\"0.75\"/>\n");
                sb.Append("</pattern>\n");
                break;
        }

        return sb;
    }

    /// <summary>
    /// Visits every text segment and gives each new font style, keyed by the hash of its typeface,
    /// size and color, the next id and a style rule. The style tag is opened lazily on the first
    /// new style, so text with no segments writes no tag. The caller closes the tag.
    /// </summary>
    private void AppendFontStyles(StringBuilder sb, TextFlowArtifact txtFlow, ref int fontStyleId, ref bool hasWrittenStyleTag)
    {
        foreach (var block in txtFlow.TextBlocks)
            foreach (var line in block.Lines)
                foreach (var segment in line.Segments)
                {
                    // Empty segments get no font style, so asking for their font id would fail.
                    if (segment.IsEmpty) continue;

                    var defintion = new FontStyleDefinition(segment.Font.Typeface, segment.Font.Size, segment.Color);
                    var hash = defintion.GetHashCode();
                    // TryAdd succeeds only the first time a hash is seen. The id then advances
                    // only for new styles, which keeps ids consecutive from 1.
                    if (_fontStyles.TryAdd(hash, fontStyleId))
                    {
                        if (!hasWrittenStyleTag)
                        {
                            sb.Append($"<style>\n");
                            hasWrittenStyleTag = true;
                        }

                        var fontName = _fontNameGenerator.GenerateFontName(defintion.Typeface);
                        defintion.AppendFontStyle(sb, fontName, _nonce, fontStyleId);

                        fontStyleId++;
                    }
                }
    }

    /// <summary>
    /// Writes the image as a symbol with a fixed viewBox height of 100 and a width scaled by the
    /// aspect ratio, so it keeps its proportions wherever it is used. For example, a ratio of 1.5
    /// gives "0 0 150 100". The bytes are embedded as a base64 data URL.
    /// </summary>
    private void AppendImage(StringBuilder sb, (ImmutableByteArray Content, int ImageId, double AspectRatio) image)
    {
        var dataUrl = Convert.ToBase64String(image.Content.AsSpan());

        sb.Append("<symbol id=\"i");
        sb.Append(_nonce);
        sb.AppendHexId(image.ImageId);
        sb.Append("\" viewBox=\"0 0 ");
        sb.AppendGeometry(100 * image.AspectRatio);
        sb.Append($" 100\"><image width=\"").AppendGeometry(100 * image.AspectRatio);
        sb.Append($"\" height=\"100\" href=\"data:image/jpeg;base64,");
        sb.Append(dataUrl);
        sb.AppendLine("\"/></symbol>");
    }

    /// <summary>
    /// Writes a group whose id matches AppendGeometryDefinitionId. Each child with non-empty data
    /// is wrapped in an artifact at the origin with the child's fill color and stroke pen, so
    /// AppendPathStyle can emit the fill and stroke attributes.
    /// </summary>
    private void AppendMultiPathDataGroup(StringBuilder sb, int id, MultiPathData geometry)
    {
        sb.Append($"<g id=\"g");
        sb.Append(_nonce);
        sb.AppendHexId(id).Append($"\">\n");

        foreach (var item in geometry.Children)
        {
            // Empty children are skipped, so a group can end up with no paths.
            if (item.PathData.IsEmpty) continue;

            var path = new PathDataArtifact(
                Point.Zero,
                1,
                0,
                new SolidColorBrush(item.Color),
                Line.Solid,
                Pen.Create(item.StrokeColor, item.StrokeWidth),
                item.PathData,
                LineCap.Flat,
                LineCap.Flat,
                null);

            sb.Append("<path d=\"");
            sb.Append(path.PathData.Data);
            sb.Append('"');
            SvgElementsRenderer.AppendPathStyle(sb, path, true);
            sb.Append("/>\n");
        }

        sb.AppendLine("</g>");
    }

    /// <summary>
    /// Same as the path-data group, except that the d attribute is produced from the geometry by
    /// AppendPathGeometry.
    /// </summary>
    private void AppendMultiPathGroup(StringBuilder sb, int id, MultiPathGeometry geometry)
    {
        sb.Append($"<g id=\"g");
        sb.Append(_nonce);
        sb.AppendHexId(id).Append($"\">\n");

        foreach (var item in geometry.Children)
        {
            if (item.PathGeometry.IsEmpty) continue;

            var path = new PathArtifact(
                Point.Zero,
                1,
                0,
                new SolidColorBrush(item.Color),
                Line.Solid,
                Pen.Create(item.StrokeColor, item.StrokeWidth),
                item.PathGeometry,
                LineCap.Flat,
                LineCap.Flat,
                null);

            sb.Append("<path d=\"");
            SvgElementsRenderer.AppendPathGeometry(sb, path.PathGeometry);
            sb.Append('"');
            SvgElementsRenderer.AppendPathStyle(sb, path, true);
            sb.Append("/>\n");
        }

        sb.AppendLine("</g>");
    }

    /// <summary>
    /// A standalone path definition. Even-odd and nonzero fill rules map to their SVG values, and
    /// any other rule is written as unset.
    /// </summary>
    private void AppendPathData(StringBuilder sb, int id, PathData pathData)
    {
        sb.Append($"<path id=\"g");
        sb.Append(_nonce);
        sb.AppendHexId(id).Append($"\" d=\"");
        sb.Append(pathData.Data);
        sb.Append('"');
        sb.Append(pathData.FillRule switch
        {
            FillRule.EvenOdd => " fill-rule=\"evenodd\"",
            FillRule.Nonzero => " fill-rule=\"nonzero\"",
            _ => " fill-rule=\"unset\"",
        });
        sb.Append(" shape-rendering=\"geometricPrecision\"");
        sb.Append("/>\n");
    }

    private void AppendPath(StringBuilder sb, int id, PathGeometry path)
    {
        sb.Append($"<path id=\"g");
        sb.Append(_nonce);
        sb.AppendHexId(id).Append($"\" d=\"");
        SvgElementsRenderer.AppendPathGeometry(sb, path);
        sb.Append('"');
        sb.Append(path.FillRule switch
        {
            FillRule.EvenOdd => " fill-rule=\"evenodd\"",
            FillRule.Nonzero => " fill-rule=\"nonzero\"",
            _ => " fill-rule=\"unset\"",
        });
        sb.Append(" shape-rendering=\"geometricPrecision\"");
        sb.Append("/>\n");
    }

    /// <summary>
    /// Images with zero or negative width or height are not registered, so AppendImageDefinitionId
    /// would throw for them. A 300 by 200 image gets a ratio of 1.5.
    /// </summary>
    private void TryAddImage(ImageArtifact image, ref int imageId)
    {
        if (image.Bounds.Height <= 0 || image.Bounds.Width <= 0) return;

        var aspectRatio = image.Bounds.Width / image.Bounds.Height;
        // A repeated hash keeps the first image's content and ratio, and the id does not advance.
        if (_images.TryAdd(image.ImageHash, (image.ImageContent, imageId, aspectRatio)))
            imageId++;
    }

    /// <summary>
    /// Shared helper: the counter moves on only when the key is new, so ids stay dense.
    /// </summary>
    private static void TryAddIncrementingId<TKey>(Dictionary<TKey, int> dictionary, TKey key, ref int incrementedId)
    {
        if (dictionary.TryAdd(key, incrementedId))
            incrementedId++;
    }

    public bool HasBrushDefinition(IBrush brush) => _brushes.ContainsKey(brush);

    /// <summary>
    /// For a brush that was never registered, only the prefix and the nonce are written, with no
    /// id.
    /// </summary>
    public StringBuilder AppendBrushDefinitionId(StringBuilder sb, IBrush brush)
    {
        sb.Append('p').Append(_nonce);
        if (_brushes.TryGetValue(brush, out var id))
            sb.AppendHexId(id);
        return sb;
    }

    /// <summary>
    /// The dictionary indexer throws KeyNotFoundException if this style was not seen during the
    /// build.
    /// </summary>
    public StringBuilder AppendFontDefinitionId(StringBuilder sb, in FontStyleDefinition fontDef)
    {
        sb.Append('f').Append(_nonce);
        var hash = fontDef.GetHashCode();
        sb.AppendHexId(_fontStyles[hash]);
        return sb;
    }

    /// <summary>
    /// Throws KeyNotFoundException unless the same geometry instance was registered during the
    /// build.
    /// </summary>
    public StringBuilder AppendGeometryDefinitionId<TPath>(StringBuilder sb, TPath geometry) where TPath : IPathGeometry
    {
        sb.Append('g').Append(_nonce);
        sb.AppendHexId(_paths[geometry]);
        return sb;
    }

    public StringBuilder AppendImageDefinitionId(StringBuilder sb, ImageArtifact image)
    {
        sb.Append('i').Append(_nonce);
        sb.AppendHexId(_images[image.ImageHash].ImageId);
        return sb;
    }

    /// <summary>
    /// Each counter starts at 1 on every call. Two separate switches let one artifact register both
    /// a hatch brush and its own content.
    /// </summary>
    public void BuildAndAppendDefinitions(StringBuilder stringBuilder, IEnumerable<IRenderArtifact> artifacts)
    {
        var brushId = 1;
        var fontStyleId = 1;
        var geometryId = 1;
        var imageId = 1;
        var hasWrittenStyleTag = false;

        foreach (var artifact in artifacts)
        {
            switch (artifact)
            {
                // Only the first matching case runs, so the IShapeArtifact case is checked before
                // the IPathArtifact case.
                case IShapeArtifact shape when shape.Fill is HatchBrush hatchBrush:
                    TryAddIncrementingId(_brushes, hatchBrush, ref brushId);
                    break;

                case IPathArtifact shape when shape.Fill is HatchBrush hatchBrush:
                    TryAddIncrementingId(_brushes, hatchBrush, ref brushId);
                    break;
            }

            switch (artifact)
            {
                case TextFlowArtifact text:
                    AppendFontStyles(stringBuilder, text, ref fontStyleId, ref hasWrittenStyleTag);
                    break;

                case ImageArtifact image:
                    TryAddImage(image, ref imageId);
                    break;

                // Geometries are keyed by the geometry object, so artifacts that share a geometry
                // share one definition.
                case MultiPathDataArtifact geometry:
                    TryAddIncrementingId<IPathGeometry>(_paths, geometry.PathData, ref geometryId);
                    break;

                case MultiPathArtifact geometry:
                    TryAddIncrementingId<IPathGeometry>(_paths, geometry.PathGeometry, ref geometryId);
                    break;

                case PathArtifact geometry:
                    TryAddIncrementingId<IPathGeometry>(_paths, geometry.PathGeometry, ref geometryId);
                    break;

                case PathDataArtifact geometry:
                    TryAddIncrementingId<IPathGeometry>(_paths, geometry.PathData, ref geometryId);
                    break;
            }
        }

        // Closes the style element that AppendFontStyles opened. Font styles therefore always come
        // before the defs block.
        if (hasWrittenStyleTag)
            stringBuilder.Append("</style>\n");

        // The dictionaries are only emptied by Clear, so these counts include items registered in
        // earlier calls.
        if (_brushes.Count > 0 || _images.Count > 0 || _paths.Count > 0)
        {
            stringBuilder.Append("<defs>\n");
            foreach (var brush in _brushes.Keys)
                AppendBrush(stringBuilder, brush);

            // Dispatches on the runtime type of the geometry. A geometry matching none of the four
            // cases gets an id but writes nothing.
            foreach (var (geometry, id) in _paths)
                switch (geometry)
                {
                    case MultiPathData geo:
                        AppendMultiPathDataGroup(stringBuilder, id, geo);
                        break;

                    case MultiPathGeometry geo:
                        AppendMultiPathGroup(stringBuilder, id, geo);
                        break;

                    case PathGeometry geo:
                        AppendPath(stringBuilder, id, geo);
                        break;

                    case PathData geo:
                        AppendPathData(stringBuilder, id, geo);
                        break;
                }

            // Image symbols are written after all patterns and paths inside the same defs block.
            foreach (var image in _images.Values)
                AppendImage(stringBuilder, image);

            stringBuilder.Append("</defs>\n");
        }
    }

    /// <summary>
    /// Resets every map and draws a new nonce, so the next build starts with no definitions.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void Clear()
    {
        _brushes.Clear();
        _fontStyles.Clear();
        _paths.Clear();
        _images.Clear();
        _nonce = RandomGenerator.String(5);
    }
}
