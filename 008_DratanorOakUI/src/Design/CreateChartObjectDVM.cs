/*
 * Supplies sample chart creation settings: a custom colour scheme built from three static colours,
 * a gray gradient scheme for the disabled state, and a converter between colour pointers and
 * colours. Through the alias, Color here is the Grunt.Chromatics type, not the WPF one from
 * System.Windows.Media.
 */
using System.Collections.Immutable;
using Grunt.Chromatics;
using Dratanor.Oak.Core.Theming;
using Dratanor.Oak.Core.Resources;
using System.Windows.Media;
using Dratanor.Oak.Core.Chart;
using System.Windows.Controls;
using Color = Grunt.Chromatics.Color;

namespace Dratanor.Oak.UI.Design
{
    internal sealed class CreateChartObjectDVM
    {
        static ImmutableArray<global::Grunt.Chromatics.Color> s_colors;
        static CreateChartObjectDVM()
        {
            // The sample colours are read from hex strings as the aliased colour type.
            s_colors = ImmutableArray.Create<global::Grunt.Chromatics.Color>(
                Color.FromString("#65BBD4"),
                Color.FromString("#3385B1"),
                Color.FromString("#172073")
                );
        }
        public bool IsAreaEnabled { get; }
        public bool IsMekkoEnabled { get; }
        public bool IsChartObject { get; } = true;
        /// <summary>
        /// The static constructor fills s_colors before any instance initializer reads it.
        /// </summary>
        public IResourceColorScheme ColorScheme { get; set; } = new CustomColorScheme(ResourceItemKey.CreateUnique(), "Test", s_colors);
        public IResourceColorScheme DisabledColorScheme { get; } =
            new GradientColorScheme(ResourceItemKey.CreateUnique(), "", ImmutableArray.Create<GradientColorSchemeDataColor>(
                new GradientColorSchemeDataColor(global::Grunt.Chromatics.Colors.DarkGray, 0),
                new GradientColorSchemeDataColor(global::Grunt.Chromatics.Colors.LightGray, 0)
                ));
        /// <summary>
        /// Never assigned here, so it stays at the enum's default value, like the two false flags
        /// above.
        /// </summary>
        public Dratanor.Oak.Core.Chart.PlotType SelectedPlotType { get; }
        public IColorPointerConverter ColorPointerConverter { get; } = new DesignColorPointerConverter();
    }

    internal sealed class DesignColorPointerConverter : IColorPointerConverter
    {
        /// <summary>
        /// A ColorPointer is turned into its colour; any other pointer, including null, gives Blue.
        /// </summary>
        public Color Convert(IColorPointer pointer)
        {
            if (pointer is ColorPointer cp)
            {
                return cp.ToColor();
            }
            return global::Grunt.Chromatics.Colors.Blue;
        }

        public IColorPointer Convert(Color color)
        {
            // The argument is ignored, and every call returns a pointer to Red.
            return ColorPointer.FromColor(global::Grunt.Chromatics.Colors.Red);
        }
    }
}
