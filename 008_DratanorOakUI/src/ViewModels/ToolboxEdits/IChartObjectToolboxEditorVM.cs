/*
 * Toolbox editor for a chart object: Set supplies the page object key together with the color
 * scheme resolver, color swatch source and font family source, and the editor exposes one property
 * view model per toolbox control. Most members are read-only; HasLineSeries and ShowSecondaryAxis
 * are the settable exceptions.
 */
using Dratanor.Library.MVVM;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Theming;
using Dratanor.Oak.UI.Services;
using Dratanor.Oak.UI.ViewModels.PropertyEdits;
using Dratanor.Oak.UI.ViewModels.ToolboxEdits.Properties;

namespace Dratanor.Oak.UI.ViewModels.ToolboxEdits
{
    public interface IChartObjectToolboxEditorVM : IInjectableViewModel, IViewable
    {
        /// <summary>
        /// Read-only visibility flags for property groups tied to chart kinds such as clustered,
        /// area, bar, line, scatter and pie, plus the chart type switch and full series properties.
        /// </summary>
        bool ShowClusteredProperties { get; }
        bool ShowAreaProperties { get; }
        bool ShowBarProperties { get; }
        bool ShowLineProperties { get; }
        bool ShowScatterProperties { get; }
        bool ShowPieProperties { get; }
        bool ShowChangeChartType { get; }
        bool ShowFullSeriesProperties { get; }

        bool HasLineSeries { get; set; }


        /// <summary>
        /// Takes the same four arguments as the Gantt object toolbox editor's Set.
        /// </summary>
        void Set(PageObjectKey pageObjectKey, IColorSchemeResolver colorSchemeResolver, IColorSwatchSource colorSource, IFontFamilySource fontFamilySource);
        PlotDefinitonPropertyEditVM PlotTypeProperty { get; }
        ColorSchemeSelectorVM ColorProperty { get; }
        ToolboxTypefaceEditVM FontProperty { get; }
        ToolboxNumberFormatDecimalEditVM DecimalsProperty { get; }
        NumberFormatControlCollectionVM NumberFormatControlCollectionProperty { get; }

        /// <summary>
        /// Typed by interface, unlike the concrete view models around it, as are the pie, segment,
        /// total, scatter and full series label properties below.
        /// </summary>
        IToolboxFontSizePropertyVM FontSizeProperty { get; }      

        HorizontalValueAxisToggleVM HorizontalAxisProperty { get; }
        VerticalValueAxisToggleVM VerticalAxisProperty { get; }
        /// <summary>
        /// Settable flag placed beside the horizontal and vertical axis toggle view models.
        /// </summary>
        bool ShowSecondaryAxis { get; set; }
        ChartObjectLegendToggleVM ToggleLegendProperty { get; }
        ToolboxNumberFormatMagnitudeEditVM NumberFormatMagnitudeProperty { get; }
        ToolboxForegroundPropertyVM FontColorProperty { get; }
        SmoothLineToggleVM SmoothLinesProperty { get; }
        TransposeDataToggleVM TransposeDataProperty { get; }
        IAllExternalPieLabelToggleVM PieExternalLabelProperty { get; }
        IAllInternalPieLabelToggleVM PieLabelProperty { get; }
        IToolboxSeriesSegmentLabelPropertyVM SegmentLabelProperty { get; }
        IToolboxCategoryTotalLabelPropertyVM TotalLabelsProperty { get; }
        IScatterPointLabelToggleVM ScatterSeriesLabelProperty { get; }
        IFullSeriesLabelToggleVM FullSeriesLabelProperty { get; }
        AddAuxiliaryButtonVM AddAuxiliaryProperty { get; }

    }
}
