/*
 * Turns a Project into a ProjectIntermediaryResult by resolving its data services, then each page
 * of its document, then each object on each page into a result that carries a syntax package and
 * notifications. Resolve is the entry point. It returns the result kept in _lastProjectResult when
 * the project data is equal. Otherwise it walks the pages in order and passes that earlier result
 * down, so table, chart, Gantt and plot-reference objects can return their earlier results when
 * their inputs compare equal. For each page, colour resolvers are built from the page settings and
 * can be replaced for single objects by theme override resources. Plot-reference objects are
 * resolved after all other objects on the page because they read the results of the objects that
 * own their plot definition.
 */
using Dratanor.Data.DataServices;
using Dratanor.Data.Infrastructure;
using Dratanor.Data.Localization;
using Dratanor.Dynamic.Settings;
using Dratanor.Elements.Primitives;
using Dratanor.Foundation;
using Dratanor.Library.Serializable.Typography;
using Dratanor.Logging;
using Dratanor.Oak.Core.Agenda;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Chart.Modules;
using Dratanor.Oak.Core.Configuration;
using Dratanor.Oak.Core.Content;
using Dratanor.Oak.Core.Designs;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.Filtering.Filters;
using Dratanor.Oak.Core.Migration;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.NotificationSystem;
using Dratanor.Oak.Core.Resources;
using Dratanor.Oak.Core.Resources.ResourceItems;
using Dratanor.Oak.Core.Services;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Properties;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Oak.Core.SyntaxStructure.Values;
using Dratanor.Oak.Core.Tables;
using static Dratanor.Oak.Core.Tables.Structure;
using Dratanor.Oak.Core.Theming;
using Dratanor.Oak.Core.Theming.Colors;
using Grunt.Chromatics;
using System;
using System.Collections.Immutable;
using System.Linq;

namespace Dratanor.Oak.Core.Processes;

/// <summary>
/// Instances keep state across Resolve calls through _lastProjectResult, so whether earlier results
/// are reused depends on the sequence of projects passed to one instance.
/// </summary>
public sealed class ProjectMainProcess : IProcess<Project, ProjectIntermediaryResult>
{
    private readonly IDesignFactory _designFactory;
    /// <summary>
    /// Read once at construction. When true, exceptions from object resolution are logged and
    /// turned into ErrorPageObjectResult. When false, the exception filters do not match and
    /// exceptions propagate out of Resolve.
    /// </summary>
    private readonly bool _errorPageObjectEnabled;
    /// <summary>
    /// Supplies a font resolver for each pair of page settings and page object. It is asked once
    /// per resolved object.
    /// </summary>
    private readonly IExternalReferenceResolverFactory _externalReferenceResolverFactory;
    private readonly IFlagRepository _flagRepository;
    /// <summary>
    /// Shared inspection that legend and table resolution use to find plot definitions. ResolvePage
    /// creates its own separate instance to match plot references to their sources.
    /// </summary>
    private readonly ProjectInspection _projectInspection;
    private readonly IThemeColorVariationGenerator _variationGenerator;
    /// <summary>
    /// Taken from the VisualGridLabelEditor setting and passed only to table syntax package
    /// creation.
    /// </summary>
    private readonly bool _wrapTextInLabels;
    /// <summary>
    /// Result of the latest completed Resolve call, or null before the first one. It serves as the
    /// whole-project cache and as the source of earlier page and object results.
    /// </summary>
    private ProjectIntermediaryResult? _lastProjectResult;

    public ProjectMainProcess(
        IFlagRepository flagRepository,
        IThemeColorVariationGenerator variationGenerator,
        Configuration.IConfiguration configuration,
        IExternalReferenceResolverFactory externalReferenceResolverFactory,
        IDesignFactory designFactory)
    {
        _flagRepository = flagRepository;
        _variationGenerator = variationGenerator;
        _externalReferenceResolverFactory = externalReferenceResolverFactory;
        _designFactory = designFactory;
        _projectInspection = new();
        _errorPageObjectEnabled = configuration.ErrorPageFeatureEnabled;
        _wrapTextInLabels = configuration.IsEnabled("VisualGridLabelEditor");
    }

    /// <summary>
    /// Maps each data service key to a result and keeps only services whose data implements
    /// IReadableData. Other services get no entry in the map. Two services with the same key make
    /// the builder's Add throw an ArgumentException unless the two results compare equal.
    /// </summary>
    public static DataServiceCollectionResult ResolveDataStructure(Project project)
    {
        var dict = ImmutableDictionary.CreateBuilder<DataServiceKey, DataServiceResult>();

        foreach (var item in project.DataServices)
        {
            if (item.Data is IReadableData readableData)
            {
                var result = new DataServiceResult(item, readableData);
                dict.Add(item.Key, result);
            }
        }

        return new DataServiceCollectionResult(dict.ToImmutable());
    }

    [Obsolete("Move to factory method working on the intermediary result")]
    private ColorSchemeResolver GetColorSchemeResolver(Project project, PageSettings settings)
    {
        // Builds the theme colour collection from the settings' page colours, expanded with
        // variations by the generator. The scheme resolver also receives the project resources, so
        // colour schemes can be looked up there.
        var colors = PowerPointThemeColorCollection.Create(settings.PageColors, _variationGenerator);
        var resolver = new ColorSchemeResolver(project.Resources, colors);
        return resolver;
    }

    [Obsolete("Move to factory method working on the intermediary result")]
    private ExternalColorResolver GetExternalColorResolver(PageSettings settings)
    {
        // Same colour collection as the scheme resolver, but the external colour resolver gets no
        // resources and resolves against these colours only.
        var colors = PowerPointThemeColorCollection.Create(settings.PageColors, _variationGenerator);
        var resolver = new ExternalColorResolver(colors);
        return resolver;
    }

    /// <summary>
    /// Returns the earlier result for the same object key on the earlier version of the page. It
    /// returns null when there is no earlier page or the key is absent, and callers treat null as
    /// nothing to reuse.
    /// </summary>
    private static IPageObjectResult? GetLastPageObjectResult(
        PageIntermediaryResult? lastPageResult,
        PageObjectKey pageObjectKey)
    {
        if (lastPageResult == null)
        {
            return null;
        }

        if (!lastPageResult.TryGetPageObject(pageObjectKey, out var pageObjectResult))
        {
            return null;
        }

        return pageObjectResult;
    }

    /// <summary>
    /// Matches the earlier page by key rather than by position, so a page that moved within the
    /// document can still find its earlier result.
    /// </summary>
    private static PageIntermediaryResult? GetLastPageResult(
        ProjectIntermediaryResult? lastProjectResult,
        PageKey pageKey)
    {
        if (lastProjectResult == null)
        {
            return null;
        }

        if (!lastProjectResult.Document.TryGetPage(pageKey, out var page))
        {
            return null;
        }

        return page;
    }

    /// <summary>
    /// Agenda objects are rebuilt on every call. Unlike tables, charts and Gantt objects, they
    /// receive no earlier result to compare against.
    /// </summary>
    private static AgendaPageObjectResult ResolveAgendaPageObject(
        IAgendaPageObject source,
        IAgendaStructureResultFactory agendaStructureFactory,
        PageSettings pageSettings,
        ResourceCollection resources,
        ISyntaxExternalReferenceResolver<FontFamilyKey, ImmutableFontFamily> fontResolver,
        ISyntaxExternalReferenceResolver<IColorSchemePointer, IColorScheme> colorSchemeResolver,
        ISyntaxExternalReferenceResolver<IExternalColorPointer, Color> colorResolver)
    {
        var notifications = ImmutableList.CreateBuilder<IPageObjectNotification>();

        // The structure is looked up by the object's key in the factory that Resolve builds once
        // per call for the whole project.
        var agendaStructure = agendaStructureFactory.Resolve(source.Key);
        var package = AgendaObjectProcessor.CreateSyntaxPackage(
            source, agendaStructure, resources, fontResolver, colorSchemeResolver, colorResolver);
        package = PageObjectProcessor.ApplyModifiers(source.Modifiers, package);

        // Modifiers are applied before ToResult and then checked against the finished result, so
        // the notifications hold both the package's own messages and the modifier checks.
        var pkgResult = package.ToResult();
        notifications.AddRange(pkgResult.Notifications);
        notifications.AddRange(PageObjectProcessor.CheckModifiers(source.Modifiers, pkgResult));

        // Every table of content should now have at least one chapter
        if (source is AgendaTableOfContentObject)
        {
            // A table of contents is warned when none of its chapters sits on a visible page. An
            // empty chapter list makes Any return false, so it gets the warning too.
            if (!agendaStructure.Chapters.Any(x => x.Location.Page.IsVisible))
            {
                notifications.Add(new NoAgendaChaptersNotification());
            }
        }

        return new AgendaPageObjectResult(
            source,
            pageSettings,
            source.Modifiers,
            agendaStructure,
            pkgResult,
            notifications.ToImmutable());
    }

    /// <summary>
    /// Starts from the warnings already gathered for the reference, such as a missing plot source.
    /// Those warnings therefore come ahead of the package notifications in the result.
    /// </summary>
    private static ChartLegendObjectResult ResolveChartLegendObject(
        ChartLegendObject chartLegendObject,
        Project project,
        IPageObjectResult? referencedResult,
        ImmutableList<IPageObjectNotification> sourceWarnings,
        ISyntaxExternalReferenceResolver<FontFamilyKey, ImmutableFontFamily> fontResolver,
        ISyntaxExternalReferenceResolver<IColorSchemePointer, IColorScheme> colorSchemeResolver,
        ISyntaxExternalReferenceResolver<IExternalColorPointer, Color> colorResolver)
    {
        var notifications = sourceWarnings.ToBuilder();
        // referencedResult is null when the page has no single source for the plot key. It is
        // handed to the processor unchanged.
        var syntaxPackage = ChartLegendObjectProcessor.CreateSyntaxPackage(
            chartLegendObject, project, referencedResult, fontResolver, colorSchemeResolver, colorResolver);
        syntaxPackage = PageObjectProcessor.ApplyModifiers(chartLegendObject.Modifiers, syntaxPackage);
        var syntaxPackageResult = syntaxPackage.ToResult();
        notifications.AddRange(syntaxPackageResult.Notifications);
        notifications.AddRange(PageObjectProcessor.CheckModifiers(chartLegendObject.Modifiers, syntaxPackageResult));

        return new ChartLegendObjectResult(
            chartLegendObject,
            chartLegendObject.Modifiers,
            syntaxPackageResult,
            notifications.ToImmutableList());
    }

    private static IPageObjectResult ResolveChartObject(
        ChartObject chartObject,
        PageSettings pageSettings,
        IDataService dataService,
        PipelineData data,
        ResourceCollection resources,
        ISyntaxExternalReferenceResolver<FontFamilyKey, ImmutableFontFamily> fontResolver,
        ISyntaxExternalReferenceResolver<IColorSchemePointer, IColorScheme> colorSchemeResolver,
        ISyntaxExternalReferenceResolver<IExternalColorPointer, Color> colorResolver,
        INumberRunCache numberRunCache)
    {
        var structure = chartObject.Structure;

        // Only objects with this version flag have overflow enforced from AllowOverflow. Objects
        // without it keep the structure as stored.
        if (chartObject.Version.IsEnabled(ObjectVersionFlag.SupportEnforceAllowOverflow))
        {
            structure = structure.EnforceAllowOverflow(chartObject.AllowOverflow);
        }

        // The snapshot evaluates the structure against the combined input and static data. It is
        // taken before any syntax work so that an invalid structure can stop here.
        var snapshot = structure.GetSnapshot(data);

        if (snapshot.HasInvalidStructure)
        {
            // The flag is true for every service other than ExcelDataService. For example, a chart
            // with no data source runs on the empty service and gets true, while an Excel-backed
            // chart gets false.
            var isDataIssue = dataService is not ExcelDataService;
            var errorNotification = new InvalidChartDataNotification(
                chartObject.Key,
                isDataIssue);
            // Returned early, without a syntax package, modifiers or a plot definition.
            return new ErrorPageObjectResult(chartObject, [errorNotification]);
        }

        // The following stages don't have a separate 'result' object, e.g. stages where no time consuming validation is done)
        var syntaxPackage = ChartObjectProcessor.CreateSyntaxPackage(
            chartObject,
            data,
            snapshot,
            chartObject.Modifiers,
            chartObject.TagCollection,
            resources,
            fontResolver,
            colorSchemeResolver,
            colorResolver,
            numberRunCache);

        // Localization is set on every element through AllSelector before modifiers run, so the
        // object's modifiers act on the localized package.
        syntaxPackage = syntaxPackage.SetProperty<LocalizationInfoProperty, LocalizationInfo>(
            chartObject.LocalizationInfo, new AllSelector());
        // Addin number runs at this place causes the localization process to translate the formatting values
        // We do, however, need the localization process to update the NumberFormat for formating daterange
        syntaxPackage = syntaxPackage.SetProperty<NumberFormatProperty, INumberFormat>(
            new NumberFormatEnforceLocale(chartObject.LocalizationInfo.NumberFormatLocalizationInfo),
            new AllSelector());
        // Object modifiers run last, after localization and number format are set.
        syntaxPackage = PageObjectProcessor.ApplyModifiers(chartObject.Modifiers, syntaxPackage);

        var pkgResult = syntaxPackage.ToResult();

        var notifications = ImmutableList.CreateBuilder<IPageObjectNotification>();
        notifications.AddRange(pkgResult.Notifications);
        notifications.AddRange(PageObjectProcessor.CheckModifiers(chartObject.Modifiers, pkgResult));

        // Series come from the snapshot's plot definition, which reflects the evaluated data
        // rather than the raw structure.
        var plotDefinition = ResolvePlotDefinition(snapshot.PlotDefinition);

        return new ChartObjectResult(
            chartObject,
            pageSettings,
            data,
            dataService,
            snapshot,
            chartObject.Modifiers,
            plotDefinition,
            pkgResult,
            notifications.ToImmutableList());
    }

    /// <summary>
    /// Chooses the data service result, builds the combined data, and then either returns the
    /// earlier table or chart result or resolves the object again.
    /// </summary>
    private IPageObjectResult ResolveDataDrivenPageObject(
        IDataDrivenPageObject dataDrivenPageObject,
        IPageObjectResult? lastPageObjectResult,
        PageSettings pageSettings,
        Project project,
        DataServiceCollectionResult dataServiceCollectionResult,
        ISyntaxExternalReferenceResolver<FontFamilyKey, ImmutableFontFamily> fontResolver,
        ISyntaxExternalReferenceResolver<IColorSchemePointer, IColorScheme> colorSchemeResolver,
        ISyntaxExternalReferenceResolver<IExternalColorPointer, Color> colorResolver,
        INumberRunCache numberRunCache)
    {
        // A DataSourceKey equal to its default means the object has no data source. It then gets
        // an empty service and empty data, so only its static data counts.
        var dataServiceResult = dataDrivenPageObject.DataSourceKey == default
            ? new DataServiceResult(EmptyDataService.Instance, EmptyData.Instance)
            : dataServiceCollectionResult.GetResult(dataDrivenPageObject.DataSourceKey);

        var inputData = dataServiceResult.Data;
        var staticData = dataDrivenPageObject.Data;

        // Service data and the object's static data are joined into one PipelineData. The reuse
        // checks below compare this combined value with the one stored in the earlier result.
        var compositeData = new PipelineData(new CompositeData2(inputData, staticData));

        if (dataDrivenPageObject is TableObject tableObject)
        {
            // Reuse needs four matches: equal object data, equal service data, equal combined data
            // and equal page settings. For example, an unchanged table whose data source now
            // returns different data fails the service or data check and is resolved again.
            if (lastPageObjectResult is TableObjectResult tor &&
                tableObject.IsDataEqual(tor.TableObject) &&
                tor.DataService.IsDataEqual(dataServiceResult.DataService) &&
                compositeData.IsDataEqual(tor.Data) &&
                pageSettings.Equals(tor.PageSettings))
            {
                return lastPageObjectResult;
            }

            return ResolveTableObject(
                tableObject, pageSettings, dataServiceResult.DataService, compositeData, project, fontResolver,
                colorSchemeResolver, colorResolver, numberRunCache);
        }

        if (dataDrivenPageObject is ChartObject chartObject)
        {
            // Applies the same four-part check as for tables, against the earlier
            // ChartObjectResult.
            if (lastPageObjectResult is ChartObjectResult cot &&
                chartObject.IsDataEqual(cot.ChartObject) &&
                cot.DataService.IsDataEqual(dataServiceResult.DataService) &&
                compositeData.IsDataEqual(cot.Data) &&
                pageSettings.Equals(cot.PageSettings))
            {
                return lastPageObjectResult;
            }

            return ResolveChartObject(
                chartObject, pageSettings, dataServiceResult.DataService, compositeData, project.Resources,
                fontResolver, colorSchemeResolver, colorResolver, numberRunCache);
        }

        // Any other data-driven type throws here. With the error page setting on,
        // ResolvePageObject turns this into an error result.
        throw new NotSupportedException("Unknown IDataDrivenPageObject");
    }

    private DocumentIntermediaryResult ResolveDocument(
        ProjectIntermediaryResult? lastProjectResult,
        Project project,
        DataServiceCollectionResult dataServiceResult,
        IAgendaStructureResultFactory agendaStructureFactory,
        INumberRunCache numberRunCache)
    {
        // The builder is sized to the page count. MoveToImmutable then hands over its array, and
        // it throws if the number added differs from that capacity.
        var pageResultBuilder = ImmutableArray.CreateBuilder<PageIntermediaryResult>(project.Document.Pages.Length);

        foreach (var page in project.Document.Pages)
        {
            // Pages are resolved one at a time in document order, all sharing the same data
            // services, agenda factory and number run cache.
            var pageResult = ResolvePage(
                lastProjectResult, page, dataServiceResult, agendaStructureFactory, project, numberRunCache);
            pageResultBuilder.Add(pageResult);
        }

        var immutableArray = pageResultBuilder.MoveToImmutable();
        return new DocumentIntermediaryResult(project.Document, FunctionalList.Create(immutableArray));
    }

    private static GanttObjectResult ResolveGanttObject(
        GanttObject ganttObject,
        IPageObjectResult? lastPageObjectResult,
        PageSettings pageSettings,
        ResourceCollection resources,
        ISyntaxExternalReferenceResolver<FontFamilyKey, ImmutableFontFamily> fontResolver,
        ISyntaxExternalReferenceResolver<IColorSchemePointer, IColorScheme> colorSchemeResolver,
        ISyntaxExternalReferenceResolver<IExternalColorPointer, Color> colorResolver)
    {
        // Reuse compares the object with ==, which uses the equality GanttObject defines, or
        // reference equality if it defines none. It also requires equal page settings.
        if (lastPageObjectResult is GanttObjectResult gor && ganttObject == gor.GanttObject &&
            pageSettings.Equals(gor.PageSettings))
        {
            return gor;
        }

        var notifications = ImmutableList.CreateBuilder<IPageObjectNotification>();

        // The following stages don't have a separate 'result' object, e.g. stages where no time consuming validation is done

        var syntaxPackage = GanttObjectProcessor.CreateSyntaxPackage(
            ganttObject,
            resources,
            fontResolver,
            colorSchemeResolver,
            colorResolver);
        syntaxPackage = PageObjectProcessor.ApplyModifiers(ganttObject.Modifiers, syntaxPackage);

        var pkgResult = syntaxPackage.ToResult();
        // The result here holds only the package's own notifications. Modifiers are applied to the
        // package, but no modifier check runs for Gantt objects.
        notifications.AddRange(pkgResult.Notifications);

        return new GanttObjectResult(
            ganttObject,
            pageSettings,
            ganttObject.Modifiers,
            pkgResult,
            notifications.ToImmutable());
    }

    private LegendObjectResult ResolveLegendObject(
        LegendObject legendObject,
        Project project,
        ISyntaxExternalReferenceResolver<FontFamilyKey, ImmutableFontFamily> fontResolver,
        ISyntaxExternalReferenceResolver<IColorSchemePointer, IColorScheme> colorSchemeResolver,
        ISyntaxExternalReferenceResolver<IExternalColorPointer, Color> colorResolver)
    {
        // Legends take no earlier result and are rebuilt on every call. The shared
        // _projectInspection lets the processor search the whole project for plot definitions.
        var notifications = ImmutableList.CreateBuilder<IPageObjectNotification>();

        // The following stages don't have a separate 'result' object, e.g. stages where no time consuming validation is done

        var syntaxPackage = LegendObjectProcessor.CreateSyntaxPackage(
            legendObject,
            project,
            project.Resources,
            _projectInspection,
            fontResolver,
            colorSchemeResolver,
            colorResolver);
        syntaxPackage = PageObjectProcessor.ApplyModifiers(legendObject.Modifiers, syntaxPackage);

        var syntaxPackageResult = syntaxPackage.ToResult();
        notifications.AddRange(syntaxPackageResult.Notifications);
        notifications.AddRange(PageObjectProcessor.CheckModifiers(legendObject.Modifiers, syntaxPackageResult));

        return new LegendObjectResult(
            legendObject,
            legendObject.Modifiers,
            syntaxPackageResult,
            notifications.ToImmutable());
    }

    /// <summary>
    /// Dispatches on the object type. The earlier object result is looked up once and passed only
    /// to the kinds that can reuse it.
    /// </summary>
    private IPageObjectResult ResolvePageObject(
        PageIntermediaryResult? lastPageResult,
        IPageObject pageObject,
        PageSettings pageSettings,
        DataServiceCollectionResult dataServiceCollectionResult,
        IAgendaStructureResultFactory agendaStructureFactory,
        Project project,
        ISyntaxExternalReferenceResolver<IColorSchemePointer, IColorScheme> colorSchemeResolver,
        ISyntaxExternalReferenceResolver<IExternalColorPointer, Color> colorResolver,
        INumberRunCache numberRunCache)
    {
        var lastPageObjectResult = GetLastPageObjectResult(lastPageResult, pageObject.Key);
        // Both lookups sit outside the try block, so an exception thrown by the font resolver
        // factory is not turned into an error result.
        var fontResolver = _externalReferenceResolverFactory.GetFontResolver(pageSettings, pageObject);
        try
        {
            // !! Sequence is important because of inheritance !!

            if (pageObject is IAgendaPageObject agendaPageObject)
            {
                return ResolveAgendaPageObject(
                    agendaPageObject, agendaStructureFactory,
                    pageSettings, project.Resources,
                    fontResolver, colorSchemeResolver, colorResolver);
            }

            // Because agenda objects are tested first, an object that is both an agenda object and
            // data-driven is handled as an agenda object.
            if (pageObject is IDataDrivenPageObject dataDrivenPageObject)
            {
                return ResolveDataDrivenPageObject(
                    dataDrivenPageObject, lastPageObjectResult, pageSettings, project, dataServiceCollectionResult,
                    fontResolver, colorSchemeResolver, colorResolver, numberRunCache);
            }

            if (pageObject is GanttObject ganttObject)
            {
                return ResolveGanttObject(
                    ganttObject,
                    lastPageObjectResult,
                    pageSettings,
                    project.Resources,
                    fontResolver,
                    colorSchemeResolver,
                    colorResolver);
            }

            if (pageObject is LegendObject legendObject)
            {
                return ResolveLegendObject(
                    legendObject,
                    project,
                    fontResolver,
                    colorSchemeResolver,
                    colorResolver);
            }

            if (pageObject is ErrorPageObject errorPageObject)
            {
                // The message stored on the error object becomes the only notification of its
                // result.
                var errorNotification = errorPageObject.Message;
                return new ErrorPageObjectResult(pageObject, [errorNotification]);
            }

            throw new NotSupportedException("Unknown IPageObject");
        }
        catch (Exception ex) when (_errorPageObjectEnabled)
        {
            // The when-filter is checked before the stack unwinds. With the setting off, the
            // exception is not caught at all. With it on, the exception is logged and its message
            // becomes a single error-severity notification.
            Logger.Log(ex);
            var errorNotification = new SimplePageObjectNotification(ex.Message, NotificationSeverity.Error);
            return new ErrorPageObjectResult(pageObject, [errorNotification]);
        }
    }

    private PageIntermediaryResult ResolvePage(
        ProjectIntermediaryResult? lastProjectResult,
        Page page,
        DataServiceCollectionResult dataServiceResult,
        IAgendaStructureResultFactory agendaStructureFactory,
        Project project,
        INumberRunCache numberRunCache)
    {
        // Looked up once per page and shared by every object on it, so each object can find its
        // own earlier result by key.
        var lastPageResult = GetLastPageResult(lastProjectResult, page.Key);

        // Resolvers for the page's own settings are built once and reused by every object that
        // keeps those settings.
        var colorSchemeResolver = GetColorSchemeResolver(project, page.Settings);
        var externalColorResolver = GetExternalColorResolver(page.Settings);

        var pageObjectResultBuilder = ImmutableArray.CreateBuilder<IPageObjectResult>(page.Objects.Length);

        // Checked once per page. When the project has no PageObjectThemeResource, the per-object
        // settings lookup is skipped and every object uses the page settings.
        var hasColorSchemeOverrideResources =
            project.Resources.GetResourceItemsOfType<PageObjectThemeResource>().Any();

        foreach (var pageObject in page.Objects)
        {
            // Plot-reference objects wait for the second loop, so the results of their source
            // objects are already in the builder when they are resolved.
            if (pageObject is IPlotReferencePageObject)
            {
                continue;
            }

            // Chooses settings for each object. An object with a valid theme resource gets merged
            // settings, and every other object keeps the page settings instance.
            var pageObjectSettings = hasColorSchemeOverrideResources
                ? ResolvePageObjectSettings(project.Resources, pageObject, page.Settings)
                : page.Settings;

            // Reference identity decides whether resolvers are shared. ResolvePageObjectSettings
            // returns the same instance when no valid resource exists and a new one otherwise, so
            // an overridden object always gets its own resolvers, even if its colours equal the
            // page's.
            var pageObjectColorSchemeResolver = ReferenceEquals(pageObjectSettings, page.Settings)
                ? colorSchemeResolver
                : GetColorSchemeResolver(project, pageObjectSettings);

            var pageObjectExternalColorResolver = ReferenceEquals(pageObjectSettings, page.Settings)
                ? externalColorResolver
                : GetExternalColorResolver(pageObjectSettings);

            pageObjectResultBuilder.Add(
                ResolvePageObject(
                    lastPageResult,
                    pageObject,
                    pageObjectSettings,
                    dataServiceResult,
                    agendaStructureFactory,
                    project,
                    pageObjectColorSchemeResolver,
                    pageObjectExternalColorResolver,
                    numberRunCache));
        }

        // A fresh inspection instance is used only to test which page objects define the
        // reference's plot key.
        var inspector = new ProjectInspection();
        foreach (var pageObject in page.Objects.OfType<IPlotReferencePageObject>())
        {
            // Take(2) is enough to tell one source from several. For example, two objects defining
            // the same plot key give a length of 2, so source becomes null and the reference gets
            // a source-unavailable warning.
            var sources = page.Objects
                .OfType<IModifiablePageObject>()
                .Where(x => inspector.FindPlotDefinition(x, pageObject.PlotKey) != null)
                .Take(2)
                .ToArray();

            // The source result is matched by key among the results built in the first loop.
            // FirstOrDefault gives null when no result has that key.
            var source =
                sources.Length == 1 ? pageObjectResultBuilder.FirstOrDefault(x => x.PageObject.Key == sources[0].Key) : null;

            var pageObjectSettings2 = hasColorSchemeOverrideResources
                ? ResolvePageObjectSettings(project.Resources, pageObject, page.Settings)
                : page.Settings;

            var pageObjectColorSchemeResolver = ReferenceEquals(pageObjectSettings2, page.Settings)
                ? colorSchemeResolver
                : GetColorSchemeResolver(project, pageObjectSettings2);

            var pageObjectExternalColorResolver = ReferenceEquals(pageObjectSettings2, page.Settings)
                ? externalColorResolver
                : GetExternalColorResolver(pageObjectSettings2);

            pageObjectResultBuilder.Add(
                ResolvePlotDefinitionReferencePageObject(
                    lastPageResult,
                    pageObject,
                    pageObjectSettings2,
                    project,
                    source,
                    pageObjectColorSchemeResolver,
                    pageObjectExternalColorResolver));
        }

        // Results hold the other objects first and the plot references after them, which can
        // differ from the order of page.Objects.
        return new PageIntermediaryResult(page, FunctionalList.Create(pageObjectResultBuilder.ToImmutable()));
    }

    private static PageSettings ResolvePageObjectSettings(
        ResourceCollection resources,
        IPageObject pageObject,
        PageSettings destinationSettings)
    {
        // The resource is found by object key. Returning the same destination instance when there
        // is no match is what lets ResolvePage detect that no override applies.
        var resource = PageObjectThemeResource.FindValid(resources, pageObject.Key);
        if (resource == null)
        {
            return destinationSettings; // Early exit
        }

        // The new settings keep the page's width, height and template connection. Only the default
        // font family and the page colours come from the resource's source page settings.
        var sourceSettings = resource.SourcePageSettings;

        // Construct new PageSettings to make sure that the destination page size is leading
        return new PageSettings(
            destinationSettings.Width,
            destinationSettings.Height,
            sourceSettings.DefaultFontFamily,
            sourceSettings.PageColors,
            destinationSettings.TemplateConnection);
    }

    /// <summary>
    /// Pairs a plot definition with its series results. It is used for a chart's snapshot
    /// definition and for each plot definition found for a table.
    /// </summary>
    private static PlotDefinitionResult ResolvePlotDefinition(IPlotDefinition plotDefinition)
    {
        var series = SeriesFromPlotDefinition(plotDefinition);
        return new PlotDefinitionResult(plotDefinition, series);
    }

    /// <summary>
    /// Resolves a page object that draws from another object's plot definition. Only
    /// ChartLegendObject is handled; other types end as errors or exceptions.
    /// </summary>
    private IPageObjectResult ResolvePlotDefinitionReferencePageObject(
        PageIntermediaryResult? lastPageResult,
        IPlotReferencePageObject pageObject,
        PageSettings pageSettings,
        Project project,
        IPageObjectResult? referencedResult,
        ISyntaxExternalReferenceResolver<IColorSchemePointer, IColorScheme> colorSchemeResolver,
        ISyntaxExternalReferenceResolver<IExternalColorPointer, Color> colorResolver)
    {
        // A source that is missing or not modifiable produces a source-unavailable warning, which
        // later goes into the result.
        ImmutableList<IPageObjectNotification> notifications = referencedResult is not IModifiablePageObjectResult
            ? [new PlotDefinitionSourceUnavailableNotification(pageObject.PlotKey)]
            : [];

        var lastPageObjectResult = GetLastPageObjectResult(lastPageResult, pageObject.Key);

        // Find the result from the last page that matches the referenced result from the current page
        var lastReferencedResult =
            referencedResult?.Pipe(x => GetLastPageObjectResult(lastPageResult, x.PageObject.Key));

        // Check if the referenced page object hasn't changed then we can bail out early
        if (lastReferencedResult != null && lastReferencedResult.Equals(referencedResult))
        {
            // Check if we don't need to re-calculate the referred page object
            if (lastPageObjectResult is IPlotReferencePageObjectResult &&
               !lastPageObjectResult.Warnings.Any(x => x is PlotDefinitionSourceUnavailableNotification) &&
               lastPageObjectResult.PageObject.IsDataEqual(pageObject))
            {
                // Reuse needs an unchanged source result, an earlier reference result without a
                // source-unavailable warning, and equal object data. Earlier results that had a
                // missing source are therefore recomputed on every call.
                return lastPageObjectResult;
            }
        }

        // Taken outside the try block, as in ResolvePageObject, so exceptions from the font
        // resolver factory are not caught by the filter.
        var fontResolver = _externalReferenceResolverFactory.GetFontResolver(pageSettings, pageObject);

        try
        {
            if (pageObject is ChartLegendObject chartLegendObject)
            {
                return ResolveChartLegendObject(chartLegendObject, project, referencedResult, notifications,
                    fontResolver, colorSchemeResolver, colorResolver);
            }

            // For any other reference type, a warning from the source check becomes an error
            // result. Without warnings the type is unsupported and throws.
            if (notifications.IsEmpty == false)
            {
                return new ErrorPageObjectResult(pageObject, notifications);
            }

            throw new NotSupportedException("Only ChartLegendObject is supported for now");
        }
        catch (Exception ex) when (_errorPageObjectEnabled)
        {
            Logger.Log(ex);
            // With the setting on, the exception is logged, and the error result carries an empty
            // notification list rather than the exception message.
            return new ErrorPageObjectResult(pageObject, []);
        }
    }

    private IPageObjectResult ResolveTableObject(
        TableObject tableObject,
        PageSettings pageSettings,
        IDataService dataService,
        PipelineData data,
        Project project,
        ISyntaxExternalReferenceResolver<FontFamilyKey, ImmutableFontFamily> fontResolver,
        ISyntaxExternalReferenceResolver<IColorSchemePointer, IColorScheme> colorSchemeResolver,
        ISyntaxExternalReferenceResolver<IExternalColorPointer, Color> colorResolver,
        INumberRunCache numberRunCache)
    {
        // The table structure is taken from the object and evaluated against the combined data in
        // the table's kind and localization.
        var structure = TableObjectProcessor.ExtractStructure(tableObject);
        var snapshot = structure.ToSnapshot(data, tableObject.Kind, tableObject.LocalizationInfo);

        // Columns are checked before rows, so a snapshot with neither reports only
        // NoColumnsNotification.
        if (snapshot.Columns.Length == 0)
        {
            var errorNotification = new NoColumnsNotification();
            return new ErrorPageObjectResult(tableObject, [errorNotification]);
        }

        if (snapshot.Rows.Length == 0)
        {
            var errorNotification = new NoRowsNotification();
            return new ErrorPageObjectResult(tableObject, [errorNotification]);
        }

        // Plot definitions found for this table feed both the syntax package and the resolved
        // definitions stored in the result.
        var plotDefinitions = _projectInspection.FindPlotDefinitions(project, tableObject).ToImmutableArray();

        // The following stages don't have a separate 'result' object, e.g. stages where no time consuming validation is done

        var syntaxPackage = TableObjectProcessor.CreateSyntaxPackage(
            snapshot,
            data,
            tableObject,
            _flagRepository,
            tableObject.Modifiers,
            tableObject.TagCollection,
            project.Resources,
            _designFactory,
            plotDefinitions,
            tableObject.Style,
            fontResolver,
            colorSchemeResolver,
            colorResolver,
            tableObject.Version,
            tableObject.Kind,
            tableObject.Design,
            _wrapTextInLabels,
            numberRunCache);

        // As for charts, localization and a locale-enforcing number format are set on every
        // element before any modifier runs.
        syntaxPackage = syntaxPackage.SetProperty<LocalizationInfoProperty, LocalizationInfo>(
            tableObject.LocalizationInfo, new AllSelector());

        syntaxPackage = syntaxPackage.SetProperty<NumberFormatProperty, INumberFormat>(
            new NumberFormatEnforceLocale(tableObject.LocalizationInfo.NumberFormatLocalizationInfo),
            new AllSelector());

        // Financial tables get built-in modifiers first. Category rows have cells with similar
        // values merged and their text aligned left, and the object's own modifiers then act on
        // that merged, left-aligned package.
        if (tableObject.Kind == TableObjectKind.FinancialTable)
        {
            var rowTypeCategoryFilter = RowTypeFilter.Create(DimensionType.Category);

            // Merge all category cells with similar values and align them to the left
            var temporaryModifiers = new ModifierCollection(
            [
                ModifierExtensions
                    .Include(
                        MergeCellModifier.Default
                            .WithActiveDomains(FilterDomain.Cells)
                            .WithMode(MergeMode.SimilarValues),
                        rowTypeCategoryFilter),
                ModifierExtensions
                    .Include(
                        AlignmentModifier.Default
                            .WithActiveDomains(FilterDomain.Text)
                            .WithHorizontalAlignment(ModableValue.Manual(HorizontalAlignment.Left)),
                        rowTypeCategoryFilter)
            ]);

            // These built-in modifiers are not part of tableObject.Modifiers, so they are neither
            // checked by CheckModifiers nor stored in the result.
            syntaxPackage = PageObjectProcessor.ApplyModifiers(temporaryModifiers, syntaxPackage);
        }

        syntaxPackage = PageObjectProcessor.ApplyModifiers(tableObject.Modifiers, syntaxPackage);

        var pkgResult = syntaxPackage.ToResult();

        var notifications = ImmutableList.CreateBuilder<IPageObjectNotification>();
        notifications.AddRange(pkgResult.Notifications);
        notifications.AddRange(PageObjectProcessor.CheckModifiers(tableObject.Modifiers, pkgResult));

        // Each plot definition is paired with its series in the same order as the definitions were
        // found.
        var resolvedDefinitions =
            plotDefinitions.Select(ResolvePlotDefinition).ToImmutableArray();

        return new TableObjectResult(
            tableObject,
            pageSettings,
            dataService,
            data,
            snapshot,
            tableObject.Modifiers,
            resolvedDefinitions,
            pkgResult,
            notifications.ToImmutableList());
    }

    /// <summary>
    /// Automatic series mode gives exactly one automatic series with a fixed label, whatever the
    /// data. Scatter definitions group their data points by the key of the first value axis
    /// setting, so they need at least one such setting.
    /// </summary>
    private static ImmutableArray<ISeriesResult> SeriesFromPlotDefinition(IPlotDefinition plotDefinition)
    {
        if (plotDefinition.Series.Mode == SettingMode.Automatic)
        {
            var autoSeries = new AutoSeriesResult(Text.FromString("Series 1"));
            return [autoSeries];
        }

        if (plotDefinition is ScatterPlotDefinition scatter)
        {
            var referenceValueAxisKey = scatter.ValueAxisSettings[0].Key;

            return
                ScatterDataPointsModule.GroupScatterDataPoints(scatter.Series.Items, referenceValueAxisKey, true)
                    .Select(s => (ISeriesResult)new SeriesResult(s, s.SeriesName.Value))
                    .ToImmutableArray();
        }

        // Any other definition keeps only its visible series, each named by its SeriesName value.
        return
            plotDefinition.Series.VisibleSeries()
                .Select(s => (ISeriesResult)new SeriesResult(s, s.SeriesName.Value))
                .ToImmutableArray();
    }

    public ProjectIntermediaryResult Resolve(Project project)
    {
        // The whole earlier result is returned when its project data equals the new project. The
        // object-level reuse below is reached only after that check fails.
        if (_lastProjectResult != null && _lastProjectResult.Project.IsDataEqual(project))
        {
            return _lastProjectResult;
        }

        // Lives for one Resolve call only and is shared by every table and chart on every page.
        var numberRunCache = new NumberRunCache();

        var dataServiceResult = ResolveDataStructure(project);
        var agendaStructureFactory = new AgendaStructureResultFactory(project);
        // The earlier result is passed down before it is replaced, so pages and objects can
        // compare against it.
        var documentResult = ResolveDocument(
            _lastProjectResult, project, dataServiceResult, agendaStructureFactory, numberRunCache);
        var result = new ProjectIntermediaryResult(project, dataServiceResult, documentResult);

        // Only the newest result is kept. Because the assignment comes after all other work, a
        // call that throws leaves the earlier result in place.
        _lastProjectResult = result;
        return result;
    }
}
