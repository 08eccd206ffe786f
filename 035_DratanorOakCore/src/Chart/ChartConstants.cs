/*
 * Holds the chart defaults shared across the chart code: auxiliary, label-fill,
 * waterfall-connector and guide-line colour pairs for palette and high-contrast use, default title
 * and callout texts, counter markers, the category axis line cap, and fixed margins and legend
 * sizes. Some fields are built from other fields, so their declaration order matters.
 */
using System.Runtime.CompilerServices;
using Dratanor.Elements;
using Dratanor.Oak.Core.Theming;
using Grunt.Chromatics;
// ReSharper disable MemberCanBePrivate.Global

namespace Dratanor.Oak.Core.Chart
{
    public static class ChartConstants
    {
        public static readonly Color DefaultAuxiliaryColor = Color.FromRgb(45, 55, 72);

        public const double c_componentMargin = 24.0;

        /// <summary>
        /// Static readonly initializers run in textual order, so DefaultAuxiliaryColor must stay
        /// declared above this line; moved below it, this pointer would be built from
        /// default(Color).
        /// </summary>
        public static readonly PaletteHighContrastColorPointer AutomaticAuxiliaryColor =
            new PaletteHighContrastColorPointer(DefaultAuxiliaryColor, Color.FromRgb(226, 232, 240));

        public static readonly PaletteHighContrastColorPointer AutomaticAuxiliaryLabelFill =
            new PaletteHighContrastColorPointer(Color.FromRgb(255, 255, 255), Color.FromArgb(0, 0, 0, 0));

        public static readonly PaletteHighContrastColorPointer AutomaticWaterfallConnectorColor 
            = new PaletteHighContrastColorPointer(Color.FromRgb(70, 70, 70), Color.FromRgb(255, 255, 255));

        public static readonly Color DefaultLevelDifferenceGuideLineColor = Color.FromRgb(20, 20, 20);
        
        /// <summary>
        /// Depends on both DefaultLevelDifferenceGuideLineColor and AutomaticAuxiliaryColor being
        /// initialized first, and reuses the auxiliary pointer's LightColor rather than a colour of
        /// its own.
        /// </summary>
        public static readonly PaletteHighContrastColorPointer AutomaticLevelDifferenceGuideLineColor =
            new PaletteHighContrastColorPointer(
                DefaultLevelDifferenceGuideLineColor, AutomaticAuxiliaryColor.LightColor);

        public static readonly string DefaultAxisTitleLabelText = "Axis title";
        public static readonly string DefaultCalloutText = "Callout text";
        public static readonly string DefaultChartTitleText = "Chart title";
        /// <summary>
        /// Computed on each read, so it always matches CounterMarkerLetterUppercase and has no
        /// initialization-order dependency on the marker fields below.
        /// </summary>
        public static string DefaultCounterText => CounterMarkerLetterUppercase;

        public static readonly string CounterMarkerLetterLowercase = "@a";
        public static readonly string CounterMarkerLetterUppercase = "@A";
        public static readonly string CounterMarkerNumeric = "@1";
        public static readonly string CounterMarkerRomanLowercase = "@i";
        public static readonly string CounterMarkerRomanUppercase = "@I";

        public static LineCap CategoryAxisLineCap => LineCap.Flat;

        public const double c_spaceBetweenLegendAndChart = 12.0;

        /// <summary>
        /// The legend's fixed width and height depend on its placement: left/right legends are tall
        /// and narrow, and over/under legends are wide and short.
        /// </summary>
        public const double c_leftRightLegendHeight = 200.0;
        public const double c_leftRightLegendWidth = 100.0;
        public const double c_overUnderLegendHeight = 52.0;
        public const double c_overUnderLegendWidth = 200.0;
    }
}
