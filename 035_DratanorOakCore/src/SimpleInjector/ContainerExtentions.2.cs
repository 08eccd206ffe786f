/*
 * Registers implementations from the Dratanor Oak core assembly into SimpleInjector collections,
 * with one extension method per service interface. One method adds a single IExceptionHandler
 * implementation as a singleton, and the other adds twenty-two IFilterSuggestor implementations,
 * each scoped. Both pass every registration to AddCollectionRegistration, a static member of this
 * partial class, giving it the service type, the implementation type, a lifestyle and an empty
 * DiagnosticType array. Each method must run before the container is verified or first resolves
 * anything, because SimpleInjector locks registrations after that.
 */
using Dratanor.Oak.Core.ErrorHandling;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.Filtering.Suggestors;
namespace SimpleInjector;

public static partial class ContainerExtentions
{
    /// <summary>
    /// The GeneratedCode attribute marks the method as output of the named source generator, so
    /// lasting changes belong in whatever drives that generator rather than in this method.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCode("SimpleInjectorAutoRegisterSourceGenerator", "1.0.0")]
    public static void Grunt_RegisterCollection_IExceptionHandler_From_DratanorOakCoreAssembly(this global::SimpleInjector.Container container)
    {
        // With the singleton lifestyle, the container builds one LoggingExceptionHandler and
        // shares it with every consumer of the collection. That handler must therefore tolerate
        // concurrent use and must not depend on scoped services, which SimpleInjector's
        // lifestyle-mismatch check reports. The empty DiagnosticType array means no diagnostic
        // types are passed for this registration.
        AddCollectionRegistration<IExceptionHandler, LoggingExceptionHandler>(container, Lifestyle.Singleton, global::System.Array.Empty<global::SimpleInjector.Diagnostics.DiagnosticType>());
    }

    [global::System.CodeDom.Compiler.GeneratedCode("SimpleInjectorAutoRegisterSourceGenerator", "1.0.0")]
    public static void Grunt_RegisterCollection_IFilterSuggestor_From_DratanorOakCoreAssembly(this global::SimpleInjector.Container container)
    {
        // With the scoped lifestyle, each suggestor is created once per active scope. Resolving
        // the collection while no scope is active makes SimpleInjector throw, so callers must open
        // a scope first.
        AddCollectionRegistration<IFilterSuggestor, AgendaChapterSuggestor>(container, Lifestyle.Scoped, global::System.Array.Empty<global::SimpleInjector.Diagnostics.DiagnosticType>());
        AddCollectionRegistration<IFilterSuggestor, AgendaColumnSuggestor>(container, Lifestyle.Scoped, global::System.Array.Empty<global::SimpleInjector.Diagnostics.DiagnosticType>());
        AddCollectionRegistration<IFilterSuggestor, AuxiliaryLabelFilterSuggestor>(container, Lifestyle.Scoped, global::System.Array.Empty<global::SimpleInjector.Diagnostics.DiagnosticType>());
        AddCollectionRegistration<IFilterSuggestor, AxisTitleLabelFilterSuggestor>(container, Lifestyle.Scoped, global::System.Array.Empty<global::SimpleInjector.Diagnostics.DiagnosticType>());
        AddCollectionRegistration<IFilterSuggestor, CategoryAxisFilterSuggestor>(container, Lifestyle.Scoped, global::System.Array.Empty<global::SimpleInjector.Diagnostics.DiagnosticType>());
        AddCollectionRegistration<IFilterSuggestor, CategoryLabelFilterSuggestor>(container, Lifestyle.Scoped, global::System.Array.Empty<global::SimpleInjector.Diagnostics.DiagnosticType>());
        AddCollectionRegistration<IFilterSuggestor, DimensionIndexFilterSuggestor>(container, Lifestyle.Scoped, global::System.Array.Empty<global::SimpleInjector.Diagnostics.DiagnosticType>());
        // The calls are listed alphabetically by type name, so any ordering the resulting
        // collection keeps follows the alphabet and not any priority between suggestors.
        AddCollectionRegistration<IFilterSuggestor, EverythingFilterSuggestor>(container, Lifestyle.Scoped, global::System.Array.Empty<global::SimpleInjector.Diagnostics.DiagnosticType>());
        AddCollectionRegistration<IFilterSuggestor, GanttColumnFilterSuggestor>(container, Lifestyle.Scoped, global::System.Array.Empty<global::SimpleInjector.Diagnostics.DiagnosticType>());
        AddCollectionRegistration<IFilterSuggestor, GanttDateAxisFilterSuggestor>(container, Lifestyle.Scoped, global::System.Array.Empty<global::SimpleInjector.Diagnostics.DiagnosticType>());
        AddCollectionRegistration<IFilterSuggestor, GanttMilestoneFilterSuggestor>(container, Lifestyle.Scoped, global::System.Array.Empty<global::SimpleInjector.Diagnostics.DiagnosticType>());
        AddCollectionRegistration<IFilterSuggestor, GanttProcessFilterSuggestor>(container, Lifestyle.Scoped, global::System.Array.Empty<global::SimpleInjector.Diagnostics.DiagnosticType>());
        AddCollectionRegistration<IFilterSuggestor, GanttRowFilterSuggestor>(container, Lifestyle.Scoped, global::System.Array.Empty<global::SimpleInjector.Diagnostics.DiagnosticType>());
        AddCollectionRegistration<IFilterSuggestor, MultiPlotAuxiliariesFilterSuggestor>(container, Lifestyle.Scoped, global::System.Array.Empty<global::SimpleInjector.Diagnostics.DiagnosticType>());
        AddCollectionRegistration<IFilterSuggestor, PlotValueAxisFilterSuggestor>(container, Lifestyle.Scoped, global::System.Array.Empty<global::SimpleInjector.Diagnostics.DiagnosticType>());
        AddCollectionRegistration<IFilterSuggestor, SelectedModifierFilterSuggestor>(container, Lifestyle.Scoped, global::System.Array.Empty<global::SimpleInjector.Diagnostics.DiagnosticType>());
        AddCollectionRegistration<IFilterSuggestor, SeriesFilterSuggestor>(container, Lifestyle.Scoped, global::System.Array.Empty<global::SimpleInjector.Diagnostics.DiagnosticType>());
        AddCollectionRegistration<IFilterSuggestor, SeriesLabelFilterSuggestor>(container, Lifestyle.Scoped, global::System.Array.Empty<global::SimpleInjector.Diagnostics.DiagnosticType>());
        AddCollectionRegistration<IFilterSuggestor, SinglePlotAuxiliaryFilterSuggestor>(container, Lifestyle.Scoped, global::System.Array.Empty<global::SimpleInjector.Diagnostics.DiagnosticType>());
        AddCollectionRegistration<IFilterSuggestor, SpecificCellsFilterSuggestor>(container, Lifestyle.Scoped, global::System.Array.Empty<global::SimpleInjector.Diagnostics.DiagnosticType>());
        AddCollectionRegistration<IFilterSuggestor, TotalLabelFilterSuggestor>(container, Lifestyle.Scoped, global::System.Array.Empty<global::SimpleInjector.Diagnostics.DiagnosticType>());
        // A new suggestor needs its own call here with the same scoped lifestyle. A suggestor
        // given a longer lifestyle would hold onto scoped dependencies across scopes, and the
        // container's diagnostics would flag it.
        AddCollectionRegistration<IFilterSuggestor, ValueAxisLabelFilterSuggestor>(container, Lifestyle.Scoped, global::System.Array.Empty<global::SimpleInjector.Diagnostics.DiagnosticType>());
    }
}
