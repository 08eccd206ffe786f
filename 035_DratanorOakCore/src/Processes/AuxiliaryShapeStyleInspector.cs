/*
 * Resolves the visual style of auxiliary shape annotations (arrows and rectangles) from a syntax
 * package result, which is found through the injected result inspector. Public methods look up the
 * package by page object key or plot definition key, and return empty or null when there is no
 * package. They then select annotated node paths and pass each one to one of two static resolvers.
 * Arrows get border color, border thickness and line. Rectangles also get fill color, plus font
 * values read from a label descendant. Each color is resolved as a property and as its container,
 * then turned into a color pointer using the package's ambient context.
 */
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Theming;
using Dratanor.Oak.Core.SyntaxStructure.Annotations.AuxiliaryShapes;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Elements.Primitives;
using Dratanor.Oak.Core.SyntaxStructure.Properties;
using Dratanor.Library.Serializable.Typography;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Oak.Core.SyntaxStructure.Selectors.AuxiliaryShapes;
using System.Linq;
using System.Collections.Immutable;
using Dratanor.Foundation;
using Grunt.Chromatics;

namespace Dratanor.Oak.Core.Processes;

/// <summary>
/// Represents the resolved visual style parameters for a rectangle auxiliary shape annotation.
/// </summary>
public sealed record AuxiliaryShapeRectangleStyle(
    IColorPointer FillColor,
    IColorPointer BorderColor,
    double BorderThickness,
    Line LineStyle,
    IColorPointer FontColor,
    double FontSize,
    FontStyle FontStyle,
    FontWeight FontWeight,
    bool FontUnderline) : IAuxiliaryShapeStyle;

/// <summary>
/// Resolved style for an arrow shape: Color and Thickness are filled from the border color and
/// border thickness properties of the arrow's node.
/// </summary>
public sealed record AuxiliaryShapeArrowStyle(
    IColorPointer Color,
    double Thickness,
    Line LineStyle
) : IAuxiliaryShapeStyle;

public sealed class AuxiliaryShapeStyleInspector : IAuxiliaryShapeStyleInspector
{
    /// <summary>
    /// Source of packages for every public method; no resolved package or style is cached between
    /// calls, so each call resolves again.
    /// </summary>
    private readonly IResultInspector _resultInspector;
    
    public AuxiliaryShapeStyleInspector(IResultInspector resultInspector)
    {
        _resultInspector = resultInspector;
    }
    
    /// <summary>
    /// Returns null when the selector yields no node path or when the node's annotation is not an
    /// auxiliary shape annotation. Arrow annotations produce an arrow style, and every other
    /// auxiliary shape annotation is resolved as a rectangle.
    /// </summary>
    private static IAuxiliaryShapeStyle? GetStyle(AuxiliaryShapeKey key, ISyntaxPackageResult package)
    {
        var selector = new AuxiliaryShapeSelector(key);
        var nodePath = package.FindBySelector(selector).ExclusiveOrDefault();
            
        if (nodePath?.Current.Annotation is not IAuxiliaryShapeSyntaxAnnotation annotation)
            return null;

        return annotation is ArrowAuxiliaryShapeAnnotation
            ? ResolveStyleForShapeLine(package, nodePath) 
            : ResolveStyleForShapeRectangle(package, nodePath);
    }
    
    private static AuxiliaryShapeArrowStyle ResolveStyleForShapeLine(
        ISyntaxPackageResult package, 
        ISyntaxNodePath nodePath)
    {
        // The color container is resolved separately from the property because ExtractColorPointer
        // needs both, together with the ambient context, to build the pointer.
        var borderColorContainer = package.ResolveContainer<Color, BorderColorProperty>(nodePath);
        var borderColor = package.ResolveProperty<Color, BorderColorProperty>(nodePath, PropertyOrigin.Everything)
            .ExtractColorPointer(borderColorContainer, package.AmbientContext);
        
        var borderThickness = package.ResolveValue<double, BorderThicknessProperty>(nodePath);
        var line = package.ResolveValue<Line, LineProperty>(nodePath);
        
        return new AuxiliaryShapeArrowStyle(
            borderColor,
            borderThickness,
            line
        );
    }
    
    private static AuxiliaryShapeRectangleStyle ResolveStyleForShapeRectangle(
        ISyntaxPackageResult package,
        ISyntaxNodePath nodePath)
    {
        var fillContainer = package.ResolveContainer<Color, FillProperty>(nodePath);
        var fillColor = package.ResolveProperty<Color, FillProperty>(nodePath, PropertyOrigin.Everything)
            .ExtractColorPointer(fillContainer, package.AmbientContext);
        
        var borderColorContainer = package.ResolveContainer<Color, BorderColorProperty>(nodePath);
        var borderColor = package.ResolveProperty<Color, BorderColorProperty>(nodePath, PropertyOrigin.Everything)
            .ExtractColorPointer(borderColorContainer, package.AmbientContext);
            
        var borderThickness = package.ResolveValue<double, BorderThicknessProperty>(nodePath);
        var line = package.ResolveValue<Line, LineProperty>(nodePath);

        // levels: -1 is passed as the search depth. Only the first label annotation found is used
        // for font values.
        var auxiliaryShapeLabelAnnotationPaths = nodePath
            .GetDescendents<AuxiliaryShapeLabelAnnotation>(levels: -1);
        ISyntaxNodePath? labelAnnotationPath = auxiliaryShapeLabelAnnotationPaths.FirstOrDefault();
        // With no label descendant, the font properties fall back to the rectangle node itself, so
        // the shape still gets font values.
        var labelContainerNodePath = labelAnnotationPath ?? nodePath;
        // From here on, every font value (color, size, style, weight, underline) is read from the
        // same path, either the label or the shape.
        var fontColorContainer = package.ResolveContainer<Color, ForegroundProperty>(labelContainerNodePath);
        var fontColor = package.ResolveProperty<Color, ForegroundProperty>(labelContainerNodePath, PropertyOrigin.Everything)
            .ExtractColorPointer(fontColorContainer, package.AmbientContext);
            
        var fontSize = package.ResolveValue<double, FontSizeProperty>(labelContainerNodePath);
        var fontStyle = package.ResolveValue<FontStyle, FontStyleProperty>(labelContainerNodePath);
        var fontWeight = package.ResolveValue<FontWeight, FontWeightProperty>(labelContainerNodePath);
        var fontUnderline = package.ResolveValue<bool, FontUnderlineProperty>(labelContainerNodePath);

        return new AuxiliaryShapeRectangleStyle(
            fillColor,
            borderColor,
            borderThickness,
            line,
            fontColor,
            fontSize,
            fontStyle,
            fontWeight,
            fontUnderline
        );
    }
    
    /// <summary>
    /// Resolves every arrow annotation in the page object's package, in the order FindBySelector
    /// yields them. Returns an empty array, not null, when no package is found.
    /// </summary>
    public ImmutableArray<AuxiliaryShapeArrowStyle> GetAllStylesForLines(PageObjectKey pageObjectKey)
    {
        var package = _resultInspector.FindPackage(pageObjectKey);
        if (package == null)
            return ImmutableArray<AuxiliaryShapeArrowStyle>.Empty;
        
        var annotationSelector = new AnnotationTypeSelector<ArrowAuxiliaryShapeAnnotation>();
        var resolvedStyles = package.FindBySelector(annotationSelector)
            .Select(nodePath => ResolveStyleForShapeLine(package, nodePath));
        
        return resolvedStyles.ToImmutableArray();
    }
    
    /// <summary>
    /// Same as GetAllStylesForLines but for rectangle annotations. Each style includes the font
    /// values taken from that rectangle's first label.
    /// </summary>
    public ImmutableArray<AuxiliaryShapeRectangleStyle> GetAllStylesForRectangles(PageObjectKey pageObjectKey)
    {
        var package = _resultInspector.FindPackage(pageObjectKey);
        if (package == null)
            return ImmutableArray<AuxiliaryShapeRectangleStyle>.Empty;
        
        var annotationSelector = new AnnotationTypeSelector<RectangleAuxiliaryShapeAnnotation>();
        var resolvedStyles = package.FindBySelector(annotationSelector)
            .Select(nodePath => ResolveStyleForShapeRectangle(package, nodePath));

        return resolvedStyles.ToImmutableArray();
    }
    
    /// <summary>
    /// Both GetStyle overloads differ only in the key used to find the package. Both return null
    /// when the package is missing.
    /// </summary>
    public IAuxiliaryShapeStyle? GetStyle(AuxiliaryShapeKey key, PageObjectKey pageObjectKey)
    {
        var package = _resultInspector.FindPackage(pageObjectKey);
        if (package == null)
            return null;
        
        return GetStyle(key, package);
    }
    
    public IAuxiliaryShapeStyle? GetStyle(AuxiliaryShapeKey key, PlotDefinitionKey plotDefinitionKey)
    {
        var package = _resultInspector.FindPackage(plotDefinitionKey);
        if (package == null)
            return null;
        
        return GetStyle(key, package);
    }

    /// <summary>
    /// Picks the most common rectangle style on the page. Styles are grouped by record equality
    /// over all nine members, so with styles A, A, B the result is A. MaxByWithTies keeps every
    /// group tied at the top count, and FirstOrDefault takes one of them. The result is null when
    /// there is no package or no rectangle.
    /// </summary>
    public AuxiliaryShapeRectangleStyle? PreviewRectangleStyle(PageObjectKey pageObjectKey)
    {
        var package = _resultInspector.FindPackage(pageObjectKey);
        if (package == null)
            return null;

        var selector = new AnnotationTypeSelector<RectangleAuxiliaryShapeAnnotation>();
        var styles = package
            .FindBySelector(selector)
            .Select(nodePath => ResolveStyleForShapeRectangle(package, nodePath))
            .GroupBy(x => x)
            .MaxByWithTies(x => x.Count())
            .Select(x => x.Key);

        return styles.FirstOrDefault();
    }
}
