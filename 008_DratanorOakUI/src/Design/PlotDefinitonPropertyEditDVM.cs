/*
 * Gives a plot definition editor sample settings: a custom scheme from three static colours, the
 * design colour pointer converter, and Pie as the plot type. The two subclasses differ only in
 * ButtonPosition, which their constructors set after the base initializers run.
 */
using System.Collections.Immutable;
using Grunt.Chromatics;
using Dratanor.Oak.Core.Theming;
using Dratanor.Oak.Core.Resources;
using System.Windows.Media;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.UI.ViewModels.PropertyEdits;
using Color = Grunt.Chromatics.Color;

namespace Dratanor.Oak.UI.Design
{
    class PlotDefinitonPropertyEditDVM
    {
        static ImmutableArray<global::Grunt.Chromatics.Color> s_colors;
        static PlotDefinitonPropertyEditDVM()
        {
            // The static constructor runs before any instance initializer, so SelectedColorScheme
            // below receives the filled array.
            s_colors = ImmutableArray.Create<global::Grunt.Chromatics.Color>(
                Color.FromString("#65BBD4"),
                Color.FromString("#3385B1"),
                Color.FromString("#172073")
                );
        }
        /// <summary>
        /// Left unset here, so the base class keeps the enum's default value.
        /// </summary>
        public PlotDefinitionButtonPosition ButtonPosition { get; set; }
        public IResourceColorScheme SelectedColorScheme { get; set; } = new CustomColorScheme(ResourceItemKey.CreateUnique(), "Test", s_colors);
        public IColorPointerConverter ColorPointerConverter { get; } = new DesignColorPointerConverter();
        public PlotType SelectedPlotType { get; set; } = PlotType.Pie;
    }

    class PlotDefinitonPropertyEditDVM2 : PlotDefinitonPropertyEditDVM
    {
        public PlotDefinitonPropertyEditDVM2()
        {
            ButtonPosition = PlotDefinitionButtonPosition.Bottom;
        }
    }
    class PlotDefinitonPropertyEditDVMNone : PlotDefinitonPropertyEditDVM
    {
        public PlotDefinitonPropertyEditDVMNone()
        {
            ButtonPosition = PlotDefinitionButtonPosition.None;
        }
    }
}
