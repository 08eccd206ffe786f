using System.CodeDom.Compiler;
using Microsoft.Extensions.DependencyInjection;

namespace Microsoft.Extensions.DependencyInjection
{
    /// <summary>Auto-generated extension methods for registering services with dependency injection.</summary>
    public static partial class ServiceCollectionExtensions
    {
        [GeneratedCode("DependencyInjectionAutoRegisterSourceGenerator", "1.0.0")]
        public static void Grunt_RegisterCollection_IExceptionHandler_From_DratanorOakCoreAssembly(this IServiceCollection services)
        {
            services.Add(new ServiceDescriptor(typeof(global::Dratanor.Oak.Core.ErrorHandling.IExceptionHandler), typeof(global::Dratanor.Oak.Core.ErrorHandling.LoggingExceptionHandler), ServiceLifetime.Singleton));
        }

        [GeneratedCode("DependencyInjectionAutoRegisterSourceGenerator", "1.0.0")]
        public static void Grunt_RegisterCollection_IFilterSuggestor_From_DratanorOakCoreAssembly(this IServiceCollection services)
        {
            services.Add(new ServiceDescriptor(typeof(global::Dratanor.Oak.Core.Filtering.IFilterSuggestor), typeof(global::Dratanor.Oak.Core.Filtering.Suggestors.AgendaChapterSuggestor), ServiceLifetime.Scoped));
            services.Add(new ServiceDescriptor(typeof(global::Dratanor.Oak.Core.Filtering.IFilterSuggestor), typeof(global::Dratanor.Oak.Core.Filtering.Suggestors.AgendaColumnSuggestor), ServiceLifetime.Scoped));
            services.Add(new ServiceDescriptor(typeof(global::Dratanor.Oak.Core.Filtering.IFilterSuggestor), typeof(global::Dratanor.Oak.Core.Filtering.Suggestors.AuxiliaryLabelFilterSuggestor), ServiceLifetime.Scoped));
            services.Add(new ServiceDescriptor(typeof(global::Dratanor.Oak.Core.Filtering.IFilterSuggestor), typeof(global::Dratanor.Oak.Core.Filtering.Suggestors.AxisTitleLabelFilterSuggestor), ServiceLifetime.Scoped));
            services.Add(new ServiceDescriptor(typeof(global::Dratanor.Oak.Core.Filtering.IFilterSuggestor), typeof(global::Dratanor.Oak.Core.Filtering.Suggestors.CategoryAxisFilterSuggestor), ServiceLifetime.Scoped));
            services.Add(new ServiceDescriptor(typeof(global::Dratanor.Oak.Core.Filtering.IFilterSuggestor), typeof(global::Dratanor.Oak.Core.Filtering.Suggestors.CategoryLabelFilterSuggestor), ServiceLifetime.Scoped));
            services.Add(new ServiceDescriptor(typeof(global::Dratanor.Oak.Core.Filtering.IFilterSuggestor), typeof(global::Dratanor.Oak.Core.Filtering.Suggestors.DimensionIndexFilterSuggestor), ServiceLifetime.Scoped));
            services.Add(new ServiceDescriptor(typeof(global::Dratanor.Oak.Core.Filtering.IFilterSuggestor), typeof(global::Dratanor.Oak.Core.Filtering.Suggestors.EverythingFilterSuggestor), ServiceLifetime.Scoped));
            services.Add(new ServiceDescriptor(typeof(global::Dratanor.Oak.Core.Filtering.IFilterSuggestor), typeof(global::Dratanor.Oak.Core.Filtering.Suggestors.GanttColumnFilterSuggestor), ServiceLifetime.Scoped));
            services.Add(new ServiceDescriptor(typeof(global::Dratanor.Oak.Core.Filtering.IFilterSuggestor), typeof(global::Dratanor.Oak.Core.Filtering.Suggestors.GanttDateAxisFilterSuggestor), ServiceLifetime.Scoped));
            services.Add(new ServiceDescriptor(typeof(global::Dratanor.Oak.Core.Filtering.IFilterSuggestor), typeof(global::Dratanor.Oak.Core.Filtering.Suggestors.GanttMilestoneFilterSuggestor), ServiceLifetime.Scoped));
            services.Add(new ServiceDescriptor(typeof(global::Dratanor.Oak.Core.Filtering.IFilterSuggestor), typeof(global::Dratanor.Oak.Core.Filtering.Suggestors.GanttProcessFilterSuggestor), ServiceLifetime.Scoped));
            services.Add(new ServiceDescriptor(typeof(global::Dratanor.Oak.Core.Filtering.IFilterSuggestor), typeof(global::Dratanor.Oak.Core.Filtering.Suggestors.GanttRowFilterSuggestor), ServiceLifetime.Scoped));
            services.Add(new ServiceDescriptor(typeof(global::Dratanor.Oak.Core.Filtering.IFilterSuggestor), typeof(global::Dratanor.Oak.Core.Filtering.Suggestors.MultiPlotAuxiliariesFilterSuggestor), ServiceLifetime.Scoped));
            services.Add(new ServiceDescriptor(typeof(global::Dratanor.Oak.Core.Filtering.IFilterSuggestor), typeof(global::Dratanor.Oak.Core.Filtering.Suggestors.PlotValueAxisFilterSuggestor), ServiceLifetime.Scoped));
            services.Add(new ServiceDescriptor(typeof(global::Dratanor.Oak.Core.Filtering.IFilterSuggestor), typeof(global::Dratanor.Oak.Core.Filtering.Suggestors.SelectedModifierFilterSuggestor), ServiceLifetime.Scoped));
            services.Add(new ServiceDescriptor(typeof(global::Dratanor.Oak.Core.Filtering.IFilterSuggestor), typeof(global::Dratanor.Oak.Core.Filtering.Suggestors.SeriesFilterSuggestor), ServiceLifetime.Scoped));
            services.Add(new ServiceDescriptor(typeof(global::Dratanor.Oak.Core.Filtering.IFilterSuggestor), typeof(global::Dratanor.Oak.Core.Filtering.Suggestors.SeriesLabelFilterSuggestor), ServiceLifetime.Scoped));
            services.Add(new ServiceDescriptor(typeof(global::Dratanor.Oak.Core.Filtering.IFilterSuggestor), typeof(global::Dratanor.Oak.Core.Filtering.Suggestors.SinglePlotAuxiliaryFilterSuggestor), ServiceLifetime.Scoped));
            services.Add(new ServiceDescriptor(typeof(global::Dratanor.Oak.Core.Filtering.IFilterSuggestor), typeof(global::Dratanor.Oak.Core.Filtering.Suggestors.SpecificCellsFilterSuggestor), ServiceLifetime.Scoped));
            services.Add(new ServiceDescriptor(typeof(global::Dratanor.Oak.Core.Filtering.IFilterSuggestor), typeof(global::Dratanor.Oak.Core.Filtering.Suggestors.TagFilterSuggestor), ServiceLifetime.Scoped));
            services.Add(new ServiceDescriptor(typeof(global::Dratanor.Oak.Core.Filtering.IFilterSuggestor), typeof(global::Dratanor.Oak.Core.Filtering.Suggestors.TotalLabelFilterSuggestor), ServiceLifetime.Scoped));
            services.Add(new ServiceDescriptor(typeof(global::Dratanor.Oak.Core.Filtering.IFilterSuggestor), typeof(global::Dratanor.Oak.Core.Filtering.Suggestors.ValueAxisLabelFilterSuggestor), ServiceLifetime.Scoped));
        }
    }
}
