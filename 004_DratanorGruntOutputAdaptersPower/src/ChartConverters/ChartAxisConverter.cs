/*
 * Translates an Office chart axis description (IAxis) into changes on a Oak plot definition for
 * PowerPoint output. Each Set/Update method takes an IPlotDefinition, resolves one customization
 * process against a target, and returns the new definition, so callers chain them and keep only
 * the latest result. UpdateAxisLineProperties and UpdateMajorGridlines combine the smaller
 * helpers. Color lookups go through the caller's ChartColorConverter.
 */
using Dratanor.Elements.Primitives;
using Dratanor.Foundation;
using Dratanor.Office.Augmentation;
using Dratanor.Office.Augmentation.Types;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.Processes.PlotDefinitionProcesses;
using Dratanor.PowerPoint.Augmentation;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.ChartConverters
{
    public static class ChartAxisConverter
    {
        /// <summary>
        /// An axis line counts as visible only when Format and its dash style are present and the
        /// thickness is set and greater than zero. A null thickness reads as 0 through
        /// GetValueOrDefault and so also gives false.
        /// </summary>
        public static bool AxisLineVisible( IAxis axis )
        {
            var dashStyle = axis.Format?.Line.DashStyle;

            // This check runs first so the later unguarded axis.Format access is reached only when
            // Format was non-null.
            if ( !dashStyle.HasValue )
                return false;

            var thickness = axis.Format.Line.Thickness;

            var minimum = 0.0f;
            return thickness.GetValueOrDefault() > minimum & thickness.HasValue;
        }

        /// <summary>
        /// Picks an entry of LinePreset.Defaults by border style.
        /// </summary>
        public static Line GetLine( ChartBorderLineStyle lineStyle )
        {
            var linePresets = LinePreset.Defaults;

            // Any style not listed below falls through to preset 0.
            var presetIndex = 0;

            switch ( lineStyle )
            {
                case ChartBorderLineStyle.Dot:
                case ChartBorderLineStyle.DashDotDot:
                    presetIndex = 2;
                    break;
                case ChartBorderLineStyle.Dash:
                case ChartBorderLineStyle.DashDot:
                case ChartBorderLineStyle.SlantDashDot:
                    presetIndex = 3;
                    break;
            }

            // Relies on LinePreset.Defaults holding at least four entries.
            return linePresets[presetIndex].Line;
        }

        public static TickmarkPosition GetTickmarkPosition( TickMark tickMark )
        {
            switch ( tickMark )
            {
                case TickMark.TickMarkOutside:
                    return TickmarkPosition.Outside;
                case TickMark.TickMarkInside:
                    return TickmarkPosition.Inside;
                case TickMark.TickMarkCross:
                    return TickmarkPosition.Cross;
                // Any unlisted tick-mark value, including unknown ones, maps to no tick marks.
                default:
                    return TickmarkPosition.None;
            }
        }

        /// <summary>
        /// When the axis has tick labels, their font is applied to the value-axis labels for
        /// valueAxisKey; without tick labels those labels are hidden.
        /// </summary>
        public static IPlotDefinition SetLabelStyle( IPlotDefinition plotDefinition, ValueAxisKey valueAxisKey, IAxis axis, ChartLabelsConverter chartLabelsConverter )
        {
            var target = new ValueAxisLabelCustomizationTarget( valueAxisKey );

            if ( axis.TickLabels != null )
                plotDefinition = chartLabelsConverter.SetLabelFontStyle( plotDefinition, axis.TickLabels.Font, target );
            else
                plotDefinition = chartLabelsConverter.SetLabelVisibility( plotDefinition, false, target );

            return plotDefinition;
        }

        public static IPlotDefinition SetLineColor( IPlotDefinition plotDefinition, IStaticCustomizationTarget target, OfficeRGB? color, ChartColorConverter chartColorConverter )
        {
            // No color means the definition is returned untouched rather than cleared.
            if ( !color.HasValue )
                return plotDefinition;

            var colorPointer = chartColorConverter.GetColorPointer( color.Value.ToColor() );

            return new SetStaticFillColorProcess( colorPointer, target ).Resolve( plotDefinition );
        }

        public static IPlotDefinition SetLineStyle( IPlotDefinition plotDefinition, IStaticCustomizationTarget target, ChartBorderLineStyle lineStyle )
        {
            return new SetSeriesLineDashStyleProcess( GetLine( lineStyle ), target ).Resolve( plotDefinition );
        }

        public static IPlotDefinition SetLineThickness( IPlotDefinition plotDefinition, IStaticCustomizationTarget target, double thickness )
        {
            return new SetStaticLineThicknessProcess( thickness, target ).Resolve( plotDefinition );
        }

        /// <summary>
        /// Thickness stays 0 unless the line is visible, and it is applied in every case, so a
        /// hidden axis line is set to thickness 0. For example, a visible line with no thickness
        /// gets defaultThickness, 0.75 unless overridden.
        /// </summary>
        public static IPlotDefinition UpdateAxisLineProperties( IPlotDefinition plotDefinition, IAxis axis, IStaticCustomizationTarget axisTarget, ChartColorConverter chartColorConverter, double defaultThickness = 0.75 )
        {
            double thickness = 0;

            if ( AxisLineVisible( axis ) )
            {
                // A missing color is replaced by the default OfficeRGB, so SetLineColor always
                // receives a value here and always applies it.
                var color = axis.Format.Line.Color ?? default;

                var lineThickness = axis.Format.Line.Thickness;

                thickness = ( lineThickness ?? defaultThickness );

                plotDefinition = SetLineColor( plotDefinition, axisTarget, color, chartColorConverter );
            }

            plotDefinition = SetLineThickness( plotDefinition, axisTarget, thickness );

            return plotDefinition;
        }

        /// <summary>
        /// Only major gridlines are handled, and only when the axis reports them. Thickness, dash
        /// style and color are applied in that order to the gridlines of the given direction.
        /// </summary>
        public static IPlotDefinition UpdateMajorGridlines( IPlotDefinition plotDefinition, IAxis axis, double defaultThickness, ChartDirection direction, ChartColorConverter chartColorConverter )
        {
            if ( !axis.HasMajorGridlines )
                return plotDefinition;

            var gridlineForDirectionCustomizationTarget = new GridlineForDirectionCustomizationTarget( direction );

            var lineThickness = axis.MajorGridlines.Format.Line.Thickness;
            // For example, a gridline format with no thickness takes defaultThickness, which the
            // category-axis caller supplies from GridlineThickness.
            double thickness = (lineThickness ?? defaultThickness);

            plotDefinition = SetLineThickness( plotDefinition, gridlineForDirectionCustomizationTarget, thickness );
            plotDefinition = SetLineStyle( plotDefinition, gridlineForDirectionCustomizationTarget, axis.MajorGridlines.Border.LineStyle );

            // If the border has no color, SetLineColor leaves the color unchanged.
            return SetLineColor( plotDefinition, gridlineForDirectionCustomizationTarget, axis.MajorGridlines.Border.Color, chartColorConverter );
        }
    }
}
