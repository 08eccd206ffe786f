/*
 * Styles chart series graphics in two groups, both narrowed by the core selector. Radar fill
 * graphics keep their resolved fill color at ghost opacity, and series graphics inside a radar
 * plot get a dashed line. Series graphics outside radar plots get a thin border and either a hatch
 * pattern with a border taken from the series fill (Estimate) or an opaque white fill. Version
 * records which layout older saved data used; Migrate derives it when the stored data has none,
 * and Apply uses it to decide whether non-Estimate series also get the bound border color.
 */
namespace Dratanor.Oak.Core.Modification.Modifiers;

using Dratanor.Data.Infrastructure;
using Dratanor.Elements.Primitives;
using Dratanor.Library.Meta;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Properties;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Oak.Core.SyntaxStructure.Values;
using Dratanor.Oak.Core.Theming;
using Dratanor.Serialization;
using Dratanor.Serialization.Composites;
using global::Grunt.Chromatics;
using System;
using Dratanor.Oak.Core.SyntaxStructure.Values.SyntaxNodePaths;

public sealed class ChartElementStyleModifier : IModifier
{
    public static readonly Line RadarGhostDashStyle = Line.Dash;
    public const int CurrentVersion = 1;
    /// <summary>
    /// Used as an alpha fraction: Math.Round(255 * 0.05) rounds 12.75 to 13.
    /// </summary>
    public const double RadarGhostFillOpacity = 0.05;
    private static Lazy<ChartElementStyleModifier> s_default = new(() => new ChartElementStyleModifier(ModifierCore.Create(), ChartElementStyle.Planned, CurrentVersion));

    /// <summary>
    /// Resolves the fill that would apply without this value, then keeps its RGB and replaces only
    /// the alpha.
    /// </summary>
    private sealed class GhostFillValue : ISyntaxPropertyValue<Color>
    {
        public ITraceableValue<Color> ResolveValue(ISyntaxAmbientContext ambientContext, ISyntaxChainedValueResolver<Color> chainedProperty, ISyntaxPropertyCollection properties, ISyntaxCalculationResultCollection calculations)
        {
            var fillContainer = chainedProperty.ResolveContainer(ambientContext, calculations);

            // Takes whichever origin compares greater, so the result never reports an origin below
            // Modifier.
            var origin = PropertyOrigin.Modifier > fillContainer.Origin ? PropertyOrigin.Modifier : fillContainer.Origin;

            // A fully transparent fill is returned unchanged, so an invisible fill does not become
            // faintly visible at alpha 13.
            if (fillContainer.Value.A == 0)
                return new TraceableValue<Color>(fillContainer.Value, origin);

            var ghostAlpha = (byte) Math.Round(255 * RadarGhostFillOpacity);
            return new TraceableValue<Color>(Color.FromArgb(ghostAlpha, fillContainer.Value.R, fillContainer.Value.G, fillContainer.Value.B), origin);
        }
    }

    public sealed class Serializer : CompositeSerializer<ChartElementStyleModifier>
    {
        protected override void Configure()
        {
            SkipConstructor = true;

            RegisterMember<ModifierCore>(0, nameof(ModifierCore));
            RegisterMember<ChartElementStyle>(1, nameof(ChartElementStyleModifier.Style));
            RegisterMember<int>(2, nameof(ChartElementStyleModifier.Version));
        }

        protected override void Migrate(IMigrationMessage message)
        {
            // A stored non-default style marks data as CurrentVersion, otherwise 0; for example,
            // data whose style is the default value gets version 0 and keeps the extra border
            // binding in Apply.
            var styleValue = message.GetMemberValue<ChartElementStyle>(1);
            var planVersion = styleValue != default(ChartElementStyle) ? ChartElementStyleModifier.CurrentVersion : 0;
            message.SetMigrationDefaultValue(2, planVersion);
        }
    }

    /// <summary>
    /// elementKind is stored as Style.
    /// </summary>
    private ChartElementStyleModifier(ModifierCore modifierCore, ChartElementStyle elementKind, int version)
    {
        ModifierCore = modifierCore ?? throw new ArgumentNullException(nameof(modifierCore));
        Style = elementKind;
        Version = version;
    }

    public FilterDomain AvailableDomains => FilterDomain.Graphics;
    public AbstractIcons Icon => AbstractIcons.ChartPlot;
    public ModifierCore ModifierCore { get; }
    public ChartElementStyle Style { get; }
    public int Version { get; }
    
    public static ChartElementStyleModifier Default => s_default.Value;

    public ISyntaxPackage Apply(ISyntaxPackage package)
    {
        var owner = new ModifierContextOwner(ModifierCore.Key);

        var fillOnlyFillValue = new ColorPropertyValue(ColorPointer.FromArgb(255, 255, 255, 255), PropertyOrigin.Modifier);

        // Binds the border color to the FillProperty of the nearest ancestor carrying an
        // IPlotSeriesAnnotation, so the border follows the series fill.
        var borderColorValue = new PropertyValueBindingRelativePath<Color, FillProperty>(new AncestorRelativeNodePath<IPlotSeriesAnnotation>());

        var fillColorFailure = new NotificationTrace(owner, "Could not resolve the color");

        var core = ModifierCore.GetCoreSelector();

        // Matches nodes lying below a radar plot annotation; it is reused both as a filter and,
        // negated, as an exclusion.
        var radarDescendants = new DescendantsOfSelector(new AnnotationTypeSelector<RadarPlotSyntaxAnnotation>());

        // Radar fill graphics that the core selector also matches receive the ghost fill.
        var radarGhostFillItem = new AllSelector(new ISyntaxNodeSelector[]
        {
            new AnnotationTypeSelector<RadarFillGraphicsAnnotation>(),
            core
        });

        var radarGhostLineItem = AllSelector.Create(new ISyntaxNodeSelector[]
        {
            new AnnotationTypeSelector<PlotSeriesGraphicsAnnotation>(),
            radarDescendants,
            core
        });

        package = package.SetProperty<FillProperty, Color>(new GhostFillValue(), radarGhostFillItem);

        package = package.SetProperty<LineProperty, Line>(RadarGhostDashStyle, radarGhostLineItem, PropertyOrigin.Modifier);

        // Series graphics outside any radar plot, still narrowed by the core selector.
        var radarGhostBorderItem = AllSelector.Create(new ISyntaxNodeSelector[]
        {
            new AnnotationTypeSelector<PlotSeriesGraphicsAnnotation>(),
            new NotSelector(radarDescendants),
            core
        });
        package = package.SetProperty<BorderThicknessProperty, double>(0.75, radarGhostBorderItem, PropertyOrigin.Modifier);

        // Estimate hatches the area and draws its border in the series fill color; every other
        // style paints an opaque white fill, reporting through fillColorFailure if the color
        // cannot be resolved.
        if (Style == ChartElementStyle.Estimate)
        {
            package = package.SetProperty<PatternProperty, IPattern>(new HatchPattern(HatchStyle.ForwardDiagonal), radarGhostBorderItem, PropertyOrigin.Modifier);
            package = package.SetProperty<BorderColorProperty, Color>(borderColorValue, radarGhostBorderItem);
        }
        else
        {
            package = package.SetProperty<FillProperty, Color>(fillOnlyFillValue, radarGhostBorderItem, fillColorFailure);

            // Only version 0 data also binds the border to the series fill; current-version data
            // leaves the border color alone.
            if (Version == 0)
            {
                package = package.SetProperty<BorderColorProperty, Color>(borderColorValue, radarGhostBorderItem);
            }
        }

        return package;
    }

    public bool IsDataEqual(IModifier other)
    {
        if (ReferenceEquals(this, other))
            return true;

        if (other is not ChartElementStyleModifier info)
            return false;

        // Version takes part in equality, so two modifiers that differ only in version are not
        // data-equal.
        return ModifierCore.IsDataEqual(info.ModifierCore) &&
               Style.Equals(info.Style) &&
               Version == info.Version;
    }

    public IModifier WithModifierCore(ModifierCore modifierCore)
    {
        // Both copy methods keep the current Version, so changing the core or the style never
        // upgrades version 0 data.
        return new ChartElementStyleModifier(modifierCore, Style, Version);
    }

    public ChartElementStyleModifier WithStyle(ChartElementStyle style)
    {
        if (Style.Equals(style))
            return this;

        return new ChartElementStyleModifier(ModifierCore, style, Version);
    }
}
