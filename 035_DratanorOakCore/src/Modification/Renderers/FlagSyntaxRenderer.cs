/*
 * Renders a flag syntax node as a vector shape taken from a flag repository. In automatic mode the
 * flag is looked up from the node's data text, using a number or whitespace-normalized text as the
 * key; in manual mode the annotation's flag key is used. When no geometry results, no element is
 * returned. The shape sits in a ratio decorator that keeps the geometry's aspect ratio, and the
 * width and height modes are reconciled against a fixed base size before SizeCalculation builds
 * the outer decorator.
 */
using System.Text.RegularExpressions;
using Dratanor.Data.Infrastructure;
using Dratanor.Elements;
using Dratanor.Elements.Controls;
using Dratanor.Elements.Primitives;
using Dratanor.Elements.VectorPath;
using Dratanor.Oak.Core.Content;
using Dratanor.Oak.Core.Elements;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Properties;

namespace Dratanor.Oak.Core.Modification.Renderers;

public sealed class FlagSyntaxRenderer{
    /// <summary>
    /// Base length for the height; the width base is this value times the aspect ratio.
    /// </summary>
    private const double c_unitSize = 24;

    private readonly IFlagRepository _flagRepository;

    public FlagSyntaxRenderer(IFlagRepository flagRepository){
        _flagRepository = flagRepository;
    }

    /// <summary>
    /// Only automatic and fit-to-content lengths change. Automatic copies an absolute or
    /// fit-to-size other axis, becomes absolute unitSize against fit-to-content, and becomes
    /// fit-to-size against relative. Fit-to-content always becomes absolute unitSize. Automatic
    /// against automatic stays automatic.
    /// </summary>
    private static ModableLength AdjustMode(ModableLength a, ModableLength b, double unitSize){
        return (a.State, b.State) switch{
            (ModableLengthState.Automatic, ModableLengthState.Absolute or ModableLengthState.FitToSize) => b,
            (ModableLengthState.Automatic, ModableLengthState.FitToContent) => ModableLength.Absolute(unitSize),
            (ModableLengthState.Automatic, ModableLengthState.Relative) => ModableLength.FitToSize,
            (ModableLengthState.FitToContent, _) => ModableLength.Absolute(unitSize),
            _ => a
        };
    }

    private MultiPathData? GetFlagGeometry(object flagKey){
        // Gives null when the repository returns no flag for the key.
        return _flagRepository.GetFlag(flagKey)?.MultiPathData;
    }

    /// <summary>
    /// Empty data text yields null without a lookup. A single number run is looked up by its value
    /// cast to int; any other text becomes plain text with its whitespace normalized.
    /// </summary>
    private MultiPathData? GetFlagPathGeometry(ISyntaxNodePath path, ISyntaxPropertyResolver properties){
        var text = properties.ResolveValue<Dratanor.Data.Infrastructure.Text, DataProperty>(path);
        if (text.IsEmpty){
            return null;
        }

        object identifier;

        if (text.IsSingleInline<NumberRun>(out var numberRun)){
            // The int cast truncates toward zero, so a value of 3.9 looks up key 3.
            identifier = (int)numberRun.Number.Value;
        } else{
            identifier = NormalizeWhitespace(text.ToPlainText());
        }

        return GetFlagGeometry(identifier);
    }

    private static string NormalizeWhitespace(string input){
        if (string.IsNullOrEmpty(input)){
            return input;
        }

        // Each whitespace run collapses to one space, then the ends are trimmed, so "a  b\tc "
        // becomes "a b c". Exceeding the one-second timeout throws RegexMatchTimeoutException.
        return Regex.Replace(input, @"\s+", " ", RegexOptions.None, TimeSpan.FromSeconds(1)).Trim();
    }

    public Element? Render(ISyntaxNodePath path, FlagSyntaxAnnotation annotation, ISyntaxPropertyResolver properties){
        var modableFlag = annotation.ModableFlag;
        // Without a ModableFlag on the annotation, nothing is rendered.
        if (modableFlag is null){
            return null;
        }

        // In automatic mode, a failed data lookup falls back to the default flag only when
        // ShowTextOnNoFlagMatch is set. Manual mode looks up the stored key, and any other state
        // yields no geometry.
        var geometry = modableFlag.State switch{
            ModableFlagState.Automatic => GetFlagPathGeometry(path, properties) ??
                                          (annotation.ShowTextOnNoFlagMatch ? GetFlagGeometry(FlagRepository.DefaultKey) : null),
            ModableFlagState.Manual => GetFlagGeometry(modableFlag.FlagKey),
            _ => null
        };

        // A missing geometry always gives no element. An empty geometry is rejected only in manual
        // mode, so an empty automatic match still renders.
        if (geometry is null || (geometry.Children.IsDefaultOrEmpty && modableFlag.State == ModableFlagState.Manual)){
            return null;
        }

        var zOrder = properties.ResolveValue<int, ZOrderProperty>(path);
        var width = properties.ResolveValue<ModableLength, WidthProperty>(path);
        var height = properties.ResolveValue<ModableLength, HeightProperty>(path);
        var margin = properties.ResolveValue<Thickness, MarginProperty>(path);
        var horizontalAlignment = properties.ResolveValue<HorizontalAlignment, HorizontalAlignmentProperty>(path);
        var verticalAlignment = properties.ResolveValue<VerticalAlignment, VerticalAlignmentProperty>(path);
        var unitSize = geometry.Size;
        var aspectRatio = unitSize.Width / unitSize.Height;

        var shape = MultiPathDataShapeElement.Create(path, geometry).WithZOrder(zOrder);
        var decorator = RatioDecorator.Create().WithChild(shape)
            .WithRatio(aspectRatio)
            .WithAlignment(horizontalAlignment, verticalAlignment);

        // Both axes are adjusted against the other axis's original mode, not its adjusted one.
        // Example: a 36×24 geometry gives a ratio of 1.5, so fit-to-content width becomes absolute
        // 36 and fit-to-content height becomes absolute 24.
        var adjustedWidth = AdjustMode(width, height, c_unitSize * aspectRatio);
        var adjustedHeight = AdjustMode(height, width, c_unitSize);

        return SizeCalculation.CreateDecorator(decorator, adjustedWidth, adjustedHeight, margin, c_unitSize, horizontalAlignment, verticalAlignment);
    }
}
