/*
 * Builds the application's dependency-injection registrations on a
 * Microsoft.Extensions.DependencyInjection service collection, and picks some implementations from
 * feature flags in the composition configuration. Register adds its entries in a fixed sequence,
 * calls RegisterFeatureFlagCommandHandlers for the text-formatting command handlers, and ends with
 * the generated assembly-wide registration extensions. Most entries are singletons; entries added
 * with AddScoped get one instance per container scope. Many entries use factory lambdas that run
 * only when the service is first resolved, so they can wrap, decorate or forward to other
 * registrations wherever those appear in the list. Where the same service type is added more than
 * once, GetService returns the last registration and GetServices returns all of them in the order
 * added.
 */
using System.IO;
using Dratanor.Data.Api.V1;
using Dratanor.Elements.Text;
using Dratanor.Library.Environment;
using Dratanor.Library.IO;
using Dratanor.Library.Net;
using Dratanor.Logging;
using Dratanor.Logging.Loggers;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.CalcEngine;
using Dratanor.Oak.Core.Commands;
using Dratanor.Oak.Core.Content;
using Dratanor.Oak.Core.Dimensions;
using Dratanor.Oak.Core.Duplication;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Services;
using Grunt.Configuration.Composition;
using Microsoft.Extensions.DependencyInjection;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.Filtering.Naming;
using Dratanor.Oak.Core.Tables;
using Dratanor.Oak.Core.Data;
using Dratanor.Oak.Core.Configuration;
using Dratanor.Oak.Core.Data.Naming;
using Dratanor.Oak.Core.Resources;
using Dratanor.Oak.Core.Decorators;
using Dratanor.Oak.Core.IO;

namespace Dratanor.Oak.Core
{
    /// <summary>
    /// Holds no state of its own; every choice it makes comes from the configuration passed into
    /// Register, either read at once or captured by a factory lambda.
    /// </summary>
    public sealed class CompositionRegistrator : ICompositionRegistrator
    {
        /// <summary>
        /// Picks one of two handler sets for the bold, italic and underline toggle commands, all
        /// registered as scoped. With the static-customization flag on, it adds the static handlers
        /// plus the font-size increase and decrease handlers and returns early, so the modifier
        /// handlers are not added. With the flag off, only the three modifier handlers are added
        /// here, and the two font-size commands get no handler from this method.
        /// </summary>
        static void RegisterFeatureFlagCommandHandlers(
            IServiceCollection services,
            ICompositionConfiguration configuration)
        {
            if (configuration.IsEnabled("IsStaticCustomizationStackEnabledInVisualGrid"))
            {
                services.AddScoped<ICommandHandlerBase<ToggleBoldCommand, ICommandContext>, ToggleStaticBoldCommandHandler>();
                services.AddScoped<ICommandHandlerBase<ToggleItalicCommand, ICommandContext>, ToggleStaticItalicCommandHandler>();
                services.AddScoped<ICommandHandlerBase<ToggleUnderlineCommand, ICommandContext>, ToggleStaticUnderlineCommandHandler>();
                services.AddScoped<ICommandHandlerBase<IncreaseStaticFontSizeCommand, ICommandContext>, IncreaseStaticFontSizeCommandHandler>();
                services.AddScoped<ICommandHandlerBase<DecreaseStaticFontSizeCommand, ICommandContext>, DecreaseStaticFontSizeCommandHandler>();
                // Returning here stops both handler sets from being registered for the same
                // command types, where the later entry would be the one GetService returns.
                return;
            }

            services.AddScoped<ICommandHandlerBase<ToggleBoldCommand, ICommandContext>, ToggleModifierBoldCommandHandler>();
            services.AddScoped<ICommandHandlerBase<ToggleItalicCommand, ICommandContext>, ToggleModifierItalicCommandHandler>();
            services.AddScoped<ICommandHandlerBase<ToggleUnderlineCommand, ICommandContext>, ToggleModifierUnderlineCommandHandler>();
        }

        /// <summary>
        /// Adds every registration for the core assembly. Some flags are read immediately to choose
        /// an implementation type. Other flags are read inside factory lambdas that capture this
        /// configuration, so those are checked only when the service is first resolved.
        /// </summary>
        public void Register(IServiceCollection services, ICompositionConfiguration configuration)
        {
            // WebLog is registered under its concrete type so the ILog factory below can take it
            // from the container instead of constructing it.
            services.AddSingleton<LogAuthenticationState>();
            services.AddSingleton<WebLog>();

            services.AddSingleton<IConfiguration, MainConfiguration>();
            // RuntimeConfiguration is registered once under its concrete type. The next three
            // entries forward to it, so IRuntimeConfiguration, IRuntimeConfigurationSource and
            // this IPreloadable entry all return that single instance rather than three separate
            // ones.
            services.AddSingleton<RuntimeConfiguration>();
            services.AddSingleton<IRuntimeConfiguration>(sp => sp.GetRequiredService<RuntimeConfiguration>());
            services.AddSingleton<IRuntimeConfigurationSource>(sp => sp.GetRequiredService<RuntimeConfiguration>());
            // IPreloadable gets a second registration further down, for FileService; a GetServices
            // call returns both, with this one first.
            services.AddSingleton<Dratanor.Library.IPreloadable>(sp => sp.GetRequiredService<RuntimeConfiguration>());
            services.AddSingleton<ICloudClient, CloudClient>();
            services.AddSingleton<IPublicApiConnectivityCheck, PublicApiConnectivityCheck>();
            // The data-import importers, factories, fetcher and reader are singletons, so every
            // scope shares one instance of each.
            services.AddSingleton<DataImport.IJsonImporter, DataImport.JsonImporter>();
            services.AddSingleton<DataImport.SqlDatabase.ISqlImporter, DataImport.SqlDatabase.SqlImporter>();
            services.AddSingleton<DataImport.Api.V1.IPageObjectFactory, DataImport.Api.V1.PageObjectFactory>();
            services.AddSingleton<DataImport.Api.V1.IModifierFactory, DataImport.Api.V1.ModifierFactory>();
            services.AddSingleton<DataImport.Api.V1.IDataFactory, DataImport.Api.V1.DataFactory>();
            services.AddSingleton<DataImport.ISqlDataFetcher, DataImport.SqlDatabase.SqlDataFetcher>();
            services.AddSingleton<DataImport.SqlDatabase.ISqlDataReader, DataImport.SqlDatabase.SqlReader>();
            services.AddSingleton<Dratanor.Library.IO.IFileSystemWatcherFactory, Dratanor.Library.IO.FileSystemWatcherFactory>();
            services.AddSingleton<Dratanor.Oak.Core.DataConnections.IFileChangeWatcher, Dratanor.Oak.Core.DataConnections.ExcelFileChangeWatcher>();
            services.AddSingleton<DataImport.IRangeValidator, DataImport.DefaultRangeValidator>();
            services.AddSingleton<Editors.IExcelSerializer, Editors.ExcelSerializer>();

            // Chooses the log sink by flag priority: console first, then web, then
            // integration-test log, with the debug log when none of them is on. For example, with
            // both LogStraightToConsole and LogErrorsToWeb on, the first branch wins and ILog
            // resolves to the console log, not to WebLog. The factory runs on first resolution, so
            // the choice holds for the container's life.
            services.AddSingleton<ILog>(sp =>
            {
                // The debug log is the fallback value; each branch below replaces it, and the
                // flags come from the configuration given to Register.
                ILog log = new DebugLog();
                if(configuration.IsEnabled("LogStraightToConsole"))
                    log = new ConsoleLog();
                else if(configuration.IsEnabled("LogErrorsToWeb"))
                    log = sp.GetRequiredService<WebLog>();
                else if(configuration.IsEnabled("IntegrationTestHost"))
                    log = new IntegrationTestLog();
                return log;
            });
            services.AddSingleton<ILogger, ApplicationLogger>();
            services.AddSingleton<IDateTimeProvider, DateTimeProvider>();
            
            // Registers exactly one UI operation id transformer: the random one when
            // AlwaysNewUIWindows is on, the pass-through one otherwise.
            if (configuration.IsEnabled("AlwaysNewUIWindows"))
            {
                services.AddSingleton<Positioning.IUiOperationIdTransformer, Positioning.RandomIdTransformer>();
            }
            else
            {
                services.AddSingleton<Positioning.IUiOperationIdTransformer, Positioning.PassThroughIdTransformer>();
            }

            services.AddSingleton<DataConnections.IExcelAddressResolver, DataConnections.ExcelAddressResolver>();
            
            services.AddSingleton<IResourceDataFactory, ResourceDataFactory>();
            services.AddSingleton<IAgendaPreferenceConfiguration, Configuration.AgendaPreferenceContainer>();
            
            // The plain container is registered under its concrete type so the factory below can
            // fetch it. When one customer flag is set, the factory wraps it in a customized
            // container with that customer's preferences. Without the flag, the interface resolves
            // to the same plain instance.
            services.AddSingleton<PlotPreferenceContainer>();
            services.AddSingleton<IPlotPreferenceConfiguration>(sp => {
                var container = sp.GetRequiredService<PlotPreferenceContainer>();
                return configuration.IsEnabled("Customer_Zalvaro")
                    ? new CustomizedPlotPreferenceContainer(container, CustomerPlotPreferences.Zalvaro)
                    : container;
            });
            
            services.AddSingleton<IGanttPreferenceConfiguration, Configuration.GanttPreferenceContainer>();

            services.AddSingleton<IVisualGridPreferenceContainer, VisualGridPreferenceContainer>();
            services.AddSingleton<IVisualGridPreferencesApplicator, VisualGridPreferencesApplicator>();


            // Scoped, unlike the singletons around it, so each scope gets its own suggestor
            // container.
            services.AddScoped<Filtering.Suggestors.ISyntaxFilterSuggestorContainer, Filtering.Suggestors.SyntaxFilterSuggestorContainer>();

            services.AddSingleton<Dratanor.Library.IDependencyPreloader, DefaultDependencyPreloader>();

            // Each key type gets its own generator, built from that key type's CreateUnique
            // method. The closed generic interface is a separate service for each key type, so a
            // key type with no line here has no generator in the container.
            services.AddSingleton<Cloning.IUniqueKeyGenerator<DocumentModel.ProjectKey>>(sp => Cloning.UniqueKeyGenerator.Create(DocumentModel.ProjectKey.CreateUnique));
            services.AddSingleton<Cloning.IUniqueKeyGenerator<Modification.Modifiers.ValueAxisKey>>(sp => Cloning.UniqueKeyGenerator.Create(Modification.Modifiers.ValueAxisKey.CreateUnique));
            services.AddSingleton<Cloning.IUniqueKeyGenerator<Dratanor.Data.DataServices.DataServiceKey>>(sp => Cloning.UniqueKeyGenerator.Create(Dratanor.Data.DataServices.DataServiceKey.CreateUnique));
            services.AddSingleton<Cloning.IUniqueKeyGenerator<Filtering.FilterKey>>(sp => Cloning.UniqueKeyGenerator.Create(Filtering.FilterKey.CreateUnique));
            services.AddSingleton<Cloning.IUniqueKeyGenerator<Modification.Modifiers.PlotDefinitionKey>>(sp => Cloning.UniqueKeyGenerator.Create(Modification.Modifiers.PlotDefinitionKey.CreateUnique));
            services.AddSingleton<Cloning.IUniqueKeyGenerator<Modification.Modifiers.ModifierAuxiliaryKey>>(sp => Cloning.UniqueKeyGenerator.Create(Modification.Modifiers.ModifierAuxiliaryKey.CreateUnique));
            services.AddSingleton<Cloning.IUniqueKeyGenerator<SyntaxStructure.AuxiliaryShapeKey>>(sp => Cloning.UniqueKeyGenerator.Create(SyntaxStructure.AuxiliaryShapeKey.CreateUnique));
            services.AddSingleton<Cloning.IUniqueKeyGenerator<Modification.ModifierKey>>(sp => Cloning.UniqueKeyGenerator.Create(Modification.ModifierKey.CreateUnique));
            services.AddSingleton<Cloning.IUniqueKeyGenerator<DocumentModel.PageObjectKey>>(sp => Cloning.UniqueKeyGenerator.Create(DocumentModel.PageObjectKey.CreateUnique));
            services.AddSingleton<Cloning.IUniqueKeyGenerator<DocumentModel.TagKey>>(sp => Cloning.UniqueKeyGenerator.Create(DocumentModel.TagKey.CreateUnique));
            services.AddSingleton<Cloning.IUniqueKeyGenerator<DocumentModel.PageKey>>(sp => Cloning.UniqueKeyGenerator.Create(DocumentModel.PageKey.CreateUnique));
            services.AddSingleton<Cloning.IUniqueKeyGenerator<Dratanor.Data.Infrastructure.DataDimensionKey>>(sp => Cloning.UniqueKeyGenerator.Create(Dratanor.Data.Infrastructure.DataDimensionKey.CreateUnique));
            services.AddSingleton<Cloning.IUniqueKeyGenerator<Tables.StructureDimensionKey>>(sp => Cloning.UniqueKeyGenerator.Create(Tables.StructureDimensionKey.CreateUnique));
            services.AddSingleton<Cloning.IUniqueKeyGenerator<Modification.SeriesKey>>(sp => Cloning.UniqueKeyGenerator.Create(Modification.SeriesKey.CreateUnique));
            services.AddSingleton<Cloning.IUniqueKeyGenerator<DocumentModel.GanttProcessKey>>(sp => Cloning.UniqueKeyGenerator.Create(DocumentModel.GanttProcessKey.CreateUnique));
            services.AddSingleton<Cloning.IUniqueKeyGenerator<Gantt.GanttMilestoneKey>>(sp => Cloning.UniqueKeyGenerator.Create(Gantt.GanttMilestoneKey.CreateUnique));
            services.AddSingleton<Cloning.IUniqueKeyGenerator<DocumentModel.Keys.GanttBracketKey>>(sp => Cloning.UniqueKeyGenerator.Create(DocumentModel.Keys.GanttBracketKey.CreateUnique));
            services.AddSingleton<Cloning.IUniqueKeyGenerator<Gantt.GanttSwimlaneKey>>(sp => Cloning.UniqueKeyGenerator.Create(Gantt.GanttSwimlaneKey.CreateUnique));
            services.AddSingleton<Cloning.IUniqueKeyGenerator<DocumentModel.GanttBarKey>>(sp => Cloning.UniqueKeyGenerator.Create(DocumentModel.GanttBarKey.CreateUnique));


            // Cloners are keyed by closed generic type, so an element type and its immutable-array
            // form each need their own entry, as with filters, page objects and data services
            // below.
            services.AddSingleton<Cloning.IUniqueCloner<Modification.Modifiers.Generation1.Settings.ValueAxisSettings>, Cloning.ValueAxisUniqueCloner>();
            services.AddSingleton<Cloning.IUniqueCloner<DocumentModel.Tag>, Cloning.TagUniqueCloner>();

            services.AddSingleton<Cloning.IUniqueCloner<Modification.ChartSeriesDefinition>, Cloning.ChartSeriesDefinitionCloner>();
            services.AddSingleton<Cloning.IUniqueCloner<Modification.SeriesDefinition>, Cloning.SeriesDefinitionCloner>();
            services.AddSingleton<Cloning.IUniqueCloner<Modification.Modifiers.Auxiliaries.IModifierAuxiliary>, Cloning.AuxiliaryUniqueCloner>();
            services.AddSingleton<Cloning.IUniqueCloner<Modification.Modifiers.AuxiliaryShapes.IAuxiliaryShape>, Cloning.AuxiliaryShapeUniqueCloner>();
            services.AddSingleton<Cloning.IUniqueCloner<Chart.IPlotDefinition>, Cloning.PlotDefinitionUniqueCloner>();
            services.AddSingleton<Cloning.IUniqueCloner<Filtering.IFilter>, Cloning.FilterUniqueCloner>();
            services.AddSingleton<Cloning.IUniqueCloner<System.Collections.Immutable.ImmutableArray<Filtering.IFilter>>, Cloning.FilterArrayUniqueCloner>();
            services.AddSingleton<Cloning.IUniqueCloner<Modification.IModifier>, Cloning.ModifierUniqueCloner>();
            services.AddSingleton<Cloning.IUniqueCloner<Modification.ModifierCollection>, Cloning.ModifierCollectionUniqueCloner>();
            services.AddSingleton<Cloning.IUniqueCloner<Modification.ValueSource>, Cloning.ValueSourceUniqueCloner>();
            services.AddSingleton<Cloning.IUniqueCloner<DocumentModel.IPageObject>, Cloning.PageObjectUniqueCloner>();
            services.AddSingleton<Cloning.IUniqueCloner<DocumentModel.Project>, Cloning.ProjectUniqueCloner>();
            services.AddSingleton<Cloning.IUniqueCloner<DocumentModel.Document>, Cloning.DocumentUniqueCloner>();
            services.AddSingleton<Cloning.IUniqueCloner<DocumentModel.Page>, Cloning.PageUniqueCloner>();
            services.AddSingleton<Cloning.IUniqueCloner<System.Collections.Immutable.ImmutableArray<DocumentModel.IPageObject>>, Cloning.PageObjectArrayUniqueCloner>();
            services.AddSingleton<Cloning.IUniqueCloner<System.Collections.Immutable.ImmutableArray<Dratanor.Data.DataServices.IDataService>>, Cloning.DataServiceArrayUniqueCloner>();
            services.AddSingleton<Cloning.IUniqueCloner<Dratanor.Data.DataServices.IDataService>, Cloning.DataServiceUniqueCloner>();
            services.AddSingleton<Cloning.IUniqueCloner<Modification.Styling.IStaticCustomizationTarget>, Cloning.StaticCustomizationTargetUniqueCloner>();
            services.AddSingleton<Cloning.IUniqueCloner<Modification.Styling.IStaticTableObjectStyle>, Cloning.StaticTableObjectStyleCloner>();
            services.AddSingleton<Cloning.IUniqueCloner<Modification.Styling.IStaticGanttObjectStyle>, Cloning.StaticGanttObjectStyleCloner>();
            services.AddSingleton<Cloning.IUniqueCloner<Chart.ChartCategoryStructure>, Cloning.ChartCategoryStructureCloner>();
            services.AddSingleton<Cloning.IUniqueCloner<Gantt.GanttStructure>, Cloning.GanttStructureUniqueCloner>();
            services.AddSingleton<Cloning.IUniqueCloner<Gantt.GanttColumn>, Cloning.GanttColumnUniqueCloner>();
            services.AddSingleton<Cloning.IUniqueCloner<Gantt.GanttProcess>, Cloning.GanttProcessUniqueCloner>();
            services.AddSingleton<Cloning.IUniqueCloner<Gantt.GanttActivity>, Cloning.GanttActivityUniqueCloner>();
            services.AddSingleton<Cloning.IUniqueCloner<Gantt.GanttMilestone>, Cloning.GanttMilestoneUniqueCloner>();
            services.AddSingleton<Cloning.IUniqueCloner<Gantt.IGanttMilestonePosition>, Cloning.GanttMilestonePositionUniqueCloner>();
            services.AddSingleton<Cloning.IUniqueCloner<Gantt.GanttBracket>, Cloning.GanttBracketUniqueCloner>();
            services.AddSingleton<Cloning.IUniqueCloner<Gantt.IGanttBracketPosition>, Cloning.GanttBracketPositionUniqueCloner>();
            services.AddSingleton<Cloning.IUniqueCloner<Gantt.GanttSwimlane>, Cloning.GanttSwimlaneUniqueCloner>();
            services.AddSingleton<Cloning.IUniqueCloner<Gantt.GanttBar>, Cloning.GanttBarUniqueCloner>();

            services.AddSingleton<ICustomizationDuplication, CustomizationDuplication>();

            // The factory returns the shared static FlagRepository.Instance, so the container
            // hands out that existing object instead of constructing a FlagRepository.
            services.AddSingleton<IFlagRepository, FlagRepository>(_ => FlagRepository.Instance);

            
            // Registered under its concrete type through an explicit factory that passes in the
            // text measurer and flag repository from the container.
            services.AddSingleton(sp => new SyntaxStructure.SyntaxTreeRenderer(
                sp.GetRequiredService<ITextMeasurer>(),
                sp.GetRequiredService<IFlagRepository>()));

            services.AddSingleton<Chart.IPlotDefinitionFactory, Chart.PlotDefinitionFactory>();
            services.AddSingleton<IDimensionNaming, DimensionNaming>();

            services.AddScoped<IDataDimensionMetaDataProvider, DataDimensionMetaDataProvider>();

            services.AddSingleton<Environment.IColorEnvironment, Environment.ColorEnvironment>();
            // The base loader and core resolver are registered under their concrete types so the
            // two factories below can resolve them and wrap them.
            services.AddSingleton<DocumentManagers.LimitedColorSchemeLoader>();
            services.AddSingleton<DocumentManagers.DefaultColorSchemeResolver>();
            // Builds the colour scheme loader as a chain of wrappers. The limited loader is the
            // base, the Zalvaro loader wraps it, the DorbeNor Norway loader wraps whatever came
            // before, and the custom loader is always outermost. With both customer flags on, the
            // Norway loader sits outside the Zalvaro loader.
            services.AddSingleton<DocumentManagers.IColorSchemeLoader>(sp =>
            {
                // The custom loader receives the resolved IConfiguration, while the customer
                // wrapping below is decided by the composition configuration captured from
                // Register.
                var systemConfiguration = sp.GetRequiredService<IConfiguration>();
                var defaultColorSchemeLoader = sp.GetRequiredService<DocumentManagers.LimitedColorSchemeLoader>();
                DocumentManagers.IColorSchemeLoader effectiveDefaultLoader = defaultColorSchemeLoader;
                if (configuration.IsEnabled("Customer_Zalvaro"))
                {
                    effectiveDefaultLoader = new DocumentManagers.ZalvaroColorSchemeLoader(defaultColorSchemeLoader);
                }
                if (configuration.IsEnabled("Customer_DorbeNor_Norway"))
                {
                    effectiveDefaultLoader = new DocumentManagers.DorbeNorNorwayColorSchemeLoader(effectiveDefaultLoader);
                }
                return new DocumentManagers.CustomColorSchemeLoader(systemConfiguration, effectiveDefaultLoader);
            });
            // Only one forced default scheme can apply. Zalvaro is checked first, so it wins when
            // both customer flags are on. With neither flag, the forced id stays null.
            services.AddSingleton<DocumentManagers.IDefaultColorSchemeResolver>(sp =>
            {
                // Unlike the loader factory above, this factory reads both customer flags from the
                // resolved IConfiguration service at first resolution, not from the composition
                // configuration given to Register.
                var systemConfiguration = sp.GetRequiredService<IConfiguration>();
                var coreDefaultColorSchemeResolver = sp.GetRequiredService<DocumentManagers.DefaultColorSchemeResolver>();
                ResourceItemKey? forcedSchemeId = null;
                if (systemConfiguration.IsEnabled("Customer_Zalvaro"))
                {
                    forcedSchemeId = ResourceItemKey.Create(DocumentManagers.ZalvaroColorSchemeLoader.DefaultSchemeId);
                }
                else if (systemConfiguration.IsEnabled("Customer_DorbeNor_Norway"))
                {
                    forcedSchemeId = ResourceItemKey.Create(DocumentManagers.DorbeNorNorwayColorSchemeLoader.DefaultSchemeId);
                }
                // The forced id, which may be null, goes to the custom resolver together with the
                // core resolver that it wraps.
                return new DocumentManagers.CustomDefaultColorSchemeResolver(systemConfiguration, coreDefaultColorSchemeResolver, forcedSchemeId);
            });

            services.AddScoped<Processes.Selection.ISelectionResultInspector, Processes.Selection.SelectionResultInspector>();

            services.AddScoped<Theming.IContextColorSchemeFactory, Theming.ContextColorSchemeFactory>();
            
            services.AddSingleton<Modification.IModifierUtilities, Modification.ModifierUtilities>();

            // One ProgressHandler instance serves as both recorder and reporter, so whatever is
            // recorded through one interface is held by the same object that the other interface
            // reports from.
            services.AddSingleton<Behavior.ProgressHandler>();
            services.AddSingleton<Behavior.IProgressRecorder>(sp => sp.GetRequiredService<Behavior.ProgressHandler>());
            services.AddSingleton<Behavior.IProgressReporter>(sp => sp.GetRequiredService<Behavior.ProgressHandler>());

            services.AddSingleton<ISessionManager, SessionManager>();

            services.AddScoped<Filtering.IFilterDependencyResolver, Filtering.FilterDependencyResolver>();
            services.AddScoped<Filtering.IFilterSuggestionFactory, Filtering.FilterSuggestionRootSource>();
            services.AddScoped<IFilterNaming, FilterNaming>();

            services.AddSingleton<Processes.IProjectPipelineProcessFactory, Processes.ProjectPipelineProcessFactory>();
            services.AddSingleton<Processes.IProjectPipelineProcessFactory2, Processes.ProjectPipelineProcessFactory2>();

            // The IO factory is not constructed here. It is the PageObjectDuplication property of
            // the selector registered further down, read once when this singleton is first
            // resolved.
            services.AddSingleton<Dratanor.Serialization.IIOFactory>(sp =>
                sp.GetRequiredService<Serialization.IIOFactorySelector>().PageObjectDuplication);

            services.AddSingleton<WebApiClientProxy>();
            // Builds the API client as a decorator chain around the proxy. With CheckVersion off,
            // the no-version decorator wraps the proxy. With ChaosMonkeyApi on, the chaos
            // decorator goes outermost. For example, CheckVersion off with ChaosMonkeyApi on gives
            // chaos(no-version(proxy)), and CheckVersion on with ChaosMonkeyApi off gives the bare
            // proxy.
            services.AddSingleton<Dratanor.WebApi.IWebApiClient>(sp =>
            {
                Dratanor.WebApi.IWebApiClient client = sp.GetRequiredService<WebApiClientProxy>();
                if (!configuration.IsEnabled("CheckVersion")) client = new WebApiClientNoVersionDecorator(client);
                if (configuration.IsEnabled("ChaosMonkeyApi"))
                    client = new WebApiClientChaosMonkeyDecorator(client);
                return client;
            });

            // Licences are always verified against the signature; no setting replaces the check.
            services.AddSingleton<Dratanor.Licensing.ILicenseVerification, Dratanor.Licensing.LicenseVerification>();

            services.AddSingleton<Templates.ITemplateResolverContainer, Templates.TemplateResolverContainer>();
            services.AddSingleton<Templates.ITemplatePointerResolverContainer, Templates.TemplatePointerResolverContainer>();

            // These three pointer resolvers share one service type. GetServices returns all three
            // in this order, while a single GetService call returns only the cloud resolver, the
            // last one added.
            services.AddSingleton<Templates.ITemplatePointerResolver, Grunt.OutputAdapters.PowerPoint.Templates.LocalFolderGrxTemplatePointerResolver>();
            services.AddSingleton<Templates.ITemplatePointerResolver, Grunt.OutputAdapters.PowerPoint.Templates.LocalFolderGrtTemplatePointerResolver>();
            services.AddSingleton<Templates.ITemplatePointerResolver, Templates.CloudTemplatePointerResolver>();

            // Four resolvers share this service type in the same way; a single GetService call
            // returns the Ark resolver, the last one added.
            services.AddSingleton<Templates.ITemplateResolver, Templates.LocalGrxTemplateResolver>();
            services.AddSingleton<Templates.ITemplateResolver, Templates.LocalGrtTemplateResolver>();
            services.AddSingleton<Templates.ITemplateResolver, Templates.CloudTemplateResolver>();
            services.AddSingleton<Templates.ITemplateResolver, Templates.ArkTemplateResolver>();

            services.AddSingleton<IArkClient, ArkClient>();

            services.AddSingleton<Templates.IArkTemplateService, Templates.ArkTemplateService>();

            
            // The inserter, deleter, editor and collection-deleter groups are scoped, unlike the
            // singleton resolvers above, so each scope builds its own set.
            services.AddScoped<Templates.ITemplateInserterContainer, Templates.TemplateInserterContainer>();
            services.AddScoped<Templates.ITemplateInserter, Templates.PageObjectResourceDataTemplateInserter>();
            services.AddScoped<Templates.ITemplateInserter, Templates.CloudImageTemplateInserter>();

            services.AddScoped<Templates.ITemplateDeleterContainer, Templates.TemplateDeleterContainer>();
            // Five deleters for the different template sources share one service type, and
            // GetServices yields them in this order.
            services.AddScoped<Templates.ITemplateDeleter, Templates.LocalGrxTemplateDeleter>();
            services.AddScoped<Templates.ITemplateDeleter, Templates.LocalGrtTemplateDeleter>();
            services.AddScoped<Templates.ITemplateDeleter, Templates.LocalPptxSlideTemplateDeleter>();
            services.AddScoped<Templates.ITemplateDeleter, Templates.LocalPptxDeckTemplateDeleter>();
            services.AddScoped<Templates.ITemplateDeleter, Templates.CloudTemplateDeleter>();

            services.AddScoped<Templates.ITemplateEditerContainer, Templates.TemplateEditerContainer>();

            services.AddScoped<Templates.ITemplateCollectionDeleterContainer, Templates.TemplateCollectionDeleterContainer>();
            services.AddScoped<Templates.ITemplateCollectionDeleter, Templates.CloudTemplateCollectionDeleter>();

            services.AddSingleton<Templates.ITemplateLoader, Templates.TemplateLoader>();

            services.AddSingleton<Templates.ITemplateEventsContainer, Templates.TemplateEventsContainer>();

            services.AddSingleton<Templates.XmlTemplateRepositoryFactory>();
            // The repository is built on first resolution. The XML factory's Load supplies the
            // composition, which goes to the cloud repository together with the cloud client, the
            // application state manager and the verification state provider from the container.
            // Because this is a singleton, Load runs once.
            services.AddSingleton<Templates.ITemplateRepository>(sp => {
                var composition = sp.GetRequiredService<Templates.XmlTemplateRepositoryFactory>().Load();
                var cloudClient = sp.GetRequiredService<ICloudClient>();
                var applicationStateManager = sp.GetRequiredService<IApplicationStateManager>();
                var verificationStateProvider = sp.GetRequiredService<Templates.IWebAssetsVerificationStateProvider>();
                return new Templates.CloudTemplateRepository(composition, cloudClient, applicationStateManager, verificationStateProvider);
            });

            services.AddSingleton<IO.IPageObjectResourceDataFactory, IO.PageObjectResourceDataFactory>();

            services.AddSingleton<IChartStructureDirectionAnalyzer, DataDependentChartAnalyzer>();
            services.AddSingleton<IPlotDefinitionStyleAnalyzer, LabelVisibilityAnalyzer>();

            // The template factories are scoped. ChartObjectTemplateFactory is registered a second
            // time, for the converter interface, as a separate scoped entry. Within one scope the
            // two interfaces therefore resolve to two different instances, not to one shared
            // object.
            services.AddScoped<ITableObjectTemplateFactory, TableObjectTemplateFactory>();
            services.AddScoped<IFinancialTableObjectTemplateFactory, FinancialTableObjectTemplateFactory>();
            services.AddScoped<IChartObjectTemplateFactory, ChartObjectTemplateFactory>();
            services.AddScoped<IGanttObjectTemplateFactory, GanttObjectTemplateFactory>();
            services.AddScoped<IChartObjectConverterFactory, ChartObjectTemplateFactory>();
            
            services.AddSingleton<IChartExampleDataFactory, ChartExampleDataFactory>();
            services.AddSingleton<Interchange.InterchangeConverter>();
            services.AddSingleton<Interchange.ContentModelImporter>();
            services.AddSingleton<Interchange.ContentModelExporter>();

            services.AddSingleton<ITableExampleDataFactory, TableExampleDataFactory>();
            services.AddSingleton<ICombinedPlotSeriesConfigurationService, CombinedPlotSeriesConfigurationService>();

            services.AddSingleton<ITimerFactory, TimerFactory>();
            services.AddSingleton<Positioning.IPageObjectPositioning, Positioning.PageObjectPositioning>();

            services.AddSingleton<Behavior.Evaluators.LicenseCapabilityService>();
            services.AddSingleton<IResultInspection, ResultInspection>();
            services.AddSingleton<Behavior.IProjectInspection, Behavior.ProjectInspection>();
            services.AddSingleton<Labeling.ILabelInspection, Labeling.LabelInspection>();
            
            services.AddScoped<IDataTransformationService, DataTransformationService>();

            // The internet locator is registered under its concrete type so the factory below can
            // wrap it. The factory puts it behind a caching decorator and combines it with the
            // local locator and the runtime configuration in a configurable locator. The decorator
            // is created inside the singleton factory, so only one caching decorator exists for
            // the container's life.
            services.AddSingleton<RemoteResourceLocator>();
            services.AddSingleton<IRemoteResourceLocator>(sp =>
            {
                var internetAccess = sp.GetRequiredService<RemoteResourceLocator>();
                var localAccess = sp.GetRequiredService<ILocalRemoteResourceLocator>();
                return new ConfigurableRemoteResourceLocator(
                    new CachedRemoteResourceLocatorDecorator(internetAccess),
                    localAccess,
                    sp.GetRequiredService<IRuntimeConfiguration>());
            });

            // Apart from the singleton localization info provider, the notification, logo and
            // observer services in this group are scoped.
            services.AddScoped<ILogoResolver, LogoResolver>();
            services.AddScoped<IPageObjectNotificationProvider, PageObjectNotificationProvider>();
            services.AddSingleton<ILocalizationInfoProvider, LocalizationInfoProvider>();
            services.AddScoped<Processes.Observers.IModifierObserver, Processes.Observers.ModifierObserver>();
            services.AddScoped<Processes.Observers.IModifierValueSourceObserverFactory, Processes.Observers.ModifierValueSourceObserverFactory>();
            services.AddScoped<Processes.Observers.IFilterValueSourceObserverFactory, Processes.Observers.FilterValueSourceObserverFactory>();
            services.AddScoped<NotificationSystem.IDataServiceNotificationProvider, NotificationSystem.DataServiceNotificationProvider>();

            // Both schedulers are singletons, so all scopes share one spell-check scheduler and
            // one template-preview scheduler.
            services.AddSingleton<Threading.ISpellCheckScheduler, Threading.SpellCheckScheduler>();
            services.AddSingleton<Threading.ITemplatePreviewScheduler, Threading.TemplatePreviewScheduler>();

            services.AddScoped<IAuxiliaryShapeTypeResolver, AuxiliaryShapeTypeResolver>();

            services.AddSingleton<Dratanor.Serialization.Resolvers.ITypeAnalyzer, Serialization.GruntTypeAnalyser>();
            // The type model is built explicitly from the registered type analyzer. The
            // registrator below receives the root provider, the same analyzer and every registered
            // external type-model registration from GetServices, which returns an empty sequence
            // when none are registered. ITypeModelProvider then forwards to that single
            // registrator instance.
            services.AddSingleton<Dratanor.Serialization.TypeModel>(x => new Dratanor.Serialization.TypeModel(x.GetRequiredService<Dratanor.Serialization.Resolvers.ITypeAnalyzer>()));
            services.AddSingleton<Serialization.RootTypeModelProvider>();
            services.AddSingleton<Serialization.DratanorTypeModelRegistrator>(sp => new Serialization.DratanorTypeModelRegistrator(
                sp.GetRequiredService<Serialization.RootTypeModelProvider>(),
                sp.GetRequiredService<Dratanor.Serialization.Resolvers.ITypeAnalyzer>(),
                sp.GetServices<Dratanor.Data.DataServices.IExternalTypeModelRegistration>()));
            services.AddSingleton<Dratanor.Serialization.ITypeModelProvider>(sp => sp.GetRequiredService<Serialization.DratanorTypeModelRegistrator>());
            services.AddSingleton<Serialization.IIOFactorySelector, Serialization.DratanorIOFactorySelector>();
            services.AddSingleton<Dratanor.Serialization.ISerializationService, Dratanor.Serialization.SerializationService>();
            services.AddSingleton<IGrtFileReader, GrtFileReader>();
            services.AddSingleton<IGrtFileWriter, GrtFileWriter>();
            
            // The core upgrader is registered under its concrete type and wrapped by the
            // configurable upgrader, which also receives IConfiguration, so IPageObjectUpgrader
            // resolves to the wrapper.
            services.AddSingleton<Upgrades.PageObjectUpgrader>();
            services.AddSingleton<Upgrades.IPageObjectUpgrader>(sp => new Upgrades.ConfigurablePageObjectUpgrader(
                sp.GetRequiredService<Upgrades.PageObjectUpgrader>(),
                sp.GetRequiredService<IConfiguration>()));
            services.AddScoped<Upgrades.IPageObjectUpgradeInspector, Upgrades.PageObjectUpgradeInspector>();
            // Each page-object type has one upgrading implementation, under its own closed generic
            // service type.
            services.AddSingleton<Upgrades.IPageObjectUpgrading<DocumentModel.TableObject>, Upgrades.TableObjectUpgrading>();
            services.AddSingleton<Upgrades.IPageObjectUpgrading<DocumentModel.ChartObject>, Upgrades.ChartObjectUpgrading>();
            services.AddSingleton<Upgrades.IPageObjectUpgrading<DocumentModel.ChartLegendObject>, Upgrades.ChartLegendObjectUpgrading>();
            services.AddSingleton<Upgrades.IPageObjectUpgrading<DocumentModel.GanttObject>, Upgrades.GanttObjectUpgrading>();
            services.AddSingleton<Upgrades.IPageObjectUpgrading<DocumentModel.AgendaChapterObject>, Upgrades.AgendaChapterObjectUpgrading>();
            services.AddSingleton<Upgrades.IPageObjectUpgrading<DocumentModel.AgendaTableOfContentObject>, Upgrades.AgendaTableOfContentObjectUpgrading>();
            services.AddSingleton<NotificationSystem.IAppNotificationSource, NotificationSystem.AppNotificationSource>();

            // The evaluators and inspectors in this block are scoped, so each scope gets its own
            // instance of each.
            services.AddScoped<Evaluators.ILicenseCapabilityEvaluatorFactory, Evaluators.LicenseCapabilityEvaluatorFactory>();
            services.AddScoped<Processes.IGanttStyleInspector, Processes.GanttStyleInspector>();
            services.AddScoped<Labeling.ILabelInspector, Labeling.LabelInspector>();
            services.AddScoped<PlotRendering.Axes.IAxisBreakRule, PlotRendering.Axes.AxisBreakRule>();
            services.AddScoped<Processes.IAuxiliaryShapeStyleInspector, Processes.AuxiliaryShapeStyleInspector>();
            services.AddScoped<Evaluators.ISelectedPageObjectQuantityEvaluatorFactory, Evaluators.SelectedPageObjectQuantityEvaluatorFactory>();
            services.AddScoped<Evaluators.IPageObjectSelectionQuantifier, Evaluators.PageObjectSelectionQuantifier>();
            services.AddScoped<Evaluators.IHasActivePageEvaluator, Evaluators.HasActivePageEvaluator>();
            services.AddScoped<Evaluators.ISelectedLabelCanPlaceEvaluator, Evaluators.SelectedLabelCanPlaceEvaluator>();
            services.AddScoped<Evaluators.ISelectedValueAxisCanResetScaleEvaluator, Evaluators.SelectedValueAxisCanResetScaleEvaluator>();
            services.AddScoped<Evaluators.ISelectedCategoryAxisCanResetEvaluator, Evaluators.SelectedCategoryAxisCanResetEvaluator>();
            services.AddScoped<Evaluators.IChartObjectSelectionCanResetAllSeriesEvaluator, Evaluators.ChartObjectSelectionCanResetAllSeriesEvaluator>();
            services.AddScoped<Evaluators.ICanHideSelectedGanttColumnEvaluator, Evaluators.CanHideSelectedGanttColumnEvaluator>();
            services.AddScoped<Evaluators.ICanDeleteSelectedColumnsEvaluator, Evaluators.CanDeleteSelectedColumnsEvaluator>();
            services.AddScoped<Evaluators.ICanDeleteSelectedRowsEvaluator, Evaluators.CanDeleteSelectedRowsEvaluator>();
            services.AddScoped<Evaluators.ICanUnhideSelectedColumnsEvaluator, Evaluators.CanUnhideSelectedColumnsEvaluator>();
            services.AddScoped<Evaluators.ICanUnhideSelectedRowsEvaluator, Evaluators.CanUnhideSelectedRowsEvaluator>();
            services.AddScoped<Evaluators.ICanSortSelectedColumnEvaluator, Evaluators.CanSortSelectedColumnEvaluator>();
            services.AddScoped<Evaluators.ICanSortSelectedRowEvaluator, Evaluators.CanSortSelectedRowEvaluator>();
            services.AddScoped<Evaluators.ICanSortSelectedChartByCategoryEvaluator, Evaluators.CanSortSelectedChartByCategoryEvaluator>();
            services.AddScoped<Evaluators.ICanResetSortedSelectedChartEvaluator, Evaluators.CanResetSortedSelectedChartEvaluator>();
            
            services.AddSingleton<Dratanor.Data.IO.Clipboard.Excel.IExcelXmlSpreadsheetClipboardDataParser, Dratanor.Data.IO.Clipboard.Excel.ExcelXmlSpreadsheetClipboardDataParser>();
            services.AddSingleton<Dratanor.Data.IO.Clipboard.PowerPoint.IPpTableClipboardDataParser, Dratanor.Data.IO.Clipboard.PowerPoint.PpTableClipboardDataParser>();
            services.AddSingleton<Dratanor.Data.Readers.Clipboard.IExcelFileTypeValidator, Dratanor.Data.Readers.Clipboard.ExcelFileTypeValidator>();
            services.AddSingleton<Dratanor.Data.Parsing.IExcelNumberFormatParser, Dratanor.Data.Parsing.ExcelNumberFormatParser>();
            services.AddSingleton<Dratanor.Data.Parsing.IExcelDataParser, Dratanor.Data.Parsing.ExcelDataParser>();
            services.AddSingleton<Dratanor.Data.Readers.SpreadsheetML.ISpreadsheetMLTableReader, Dratanor.Data.Readers.SpreadsheetML.SpreadsheetMLTableReader>();
            services.AddSingleton<Dratanor.Data.Readers.SpreadsheetML.ISpreadsheetMLReader, Dratanor.Data.Readers.SpreadsheetML.SpreadsheetMLReader>();
            services.AddSingleton<Dratanor.Data.Readers.SpreadsheetML.IDrawingMLTableReader, Dratanor.Data.Readers.SpreadsheetML.DrawingMLTableReader>();
            services.AddSingleton<Dratanor.Data.Readers.SpreadsheetML.IDrawingMLReader, Dratanor.Data.Readers.SpreadsheetML.DrawingMLReader>();
            services.AddSingleton<Dratanor.Data.Readers.Json.IJsonFileReader, Dratanor.Data.Readers.Json.JsonFileReader>();
            // The URL reader takes a client from the HTTP client factory once, at first
            // resolution, and keeps that same client for the life of the singleton.
            services.AddSingleton<Dratanor.Data.Readers.Json.IJsonUrlReader>(sp => new Dratanor.Data.Readers.Json.JsonUrlReader(
                sp.GetRequiredService<Decorators.IHttpClientFactory>().Create()));
            
            services.AddSingleton<Dratanor.Data.Api.V1.IDataConverter, Dratanor.Data.Api.V1.DataConverter>();

            services.AddSingleton<Dratanor.Data.Api.IDataKeyMappingStrategy, Dratanor.Data.Api.IndexBasedKeyMappingStrategy>();
            
            services.AddSingleton<Dratanor.Library.Identification.IGuidFactory, Dratanor.Library.Identification.GuidFactory>();
            services.AddSingleton<ISystemEnvironment, EnvironmentShim>();
            services.AddSingleton<Dratanor.Library.IO.IFileSystem, Dratanor.Library.IO.FileSystem>();
            services.AddSingleton<Dratanor.Library.Net.IUrlNavigation, Dratanor.Library.Net.UrlNavigation>();
            services.AddSingleton<Dratanor.Library.Diagnostics.IOsProcessManager, Dratanor.Library.Diagnostics.OsProcessManager>();

            services.AddSingleton<IGlobalReadOnlySource, GlobalReadOnlySource>();

            // Follows the same forwarding pattern as RuntimeConfiguration: one FileService
            // instance serves IFileService and the second IPreloadable entry.
            services.AddSingleton<Dratanor.Library.Serializable.Storage.FileService>();
            services.AddSingleton<Dratanor.Library.Serializable.Storage.IFileService>(sp => sp.GetRequiredService<Dratanor.Library.Serializable.Storage.FileService>());
            services.AddSingleton<Dratanor.Library.IPreloadable>(sp => sp.GetRequiredService<Dratanor.Library.Serializable.Storage.FileService>());
            services.AddSingleton<Dratanor.Library.Serializable.Storage.IFileServiceCloudDirectoryFinder, Dratanor.Library.Serializable.Storage.FileServiceCloudDirectoryFinder>();
            services.AddSingleton<Grunt.Communication.ICommunicationServer, Grunt.Communication.CommunicationServer>();
            services.AddSingleton<Grunt.Communication.Pipes.INamedPipeServer, Grunt.Communication.Pipes.NamedPipeServer>();
            services.AddSingleton<Grunt.Communication.IGruntMessageSerializationService, Grunt.Communication.GruntMessageSerializationService>();
            services.AddSingleton<Templates.ITemplateSourceMerger, Templates.TemplateSourceMerger>();
            
            // FormulaBar selects the calculation-backed data broker; otherwise a dummy broker is
            // registered, so IDataBroker has a registration either way.
            if (configuration.IsEnabled("FormulaBar"))
            {
                services.AddSingleton<IDataBroker, CalculationDataBroker>();
            }
            else
            {
                services.AddSingleton<IDataBroker, DummyDataBroker>();
            }

            services.AddSingleton<IProxyConfiguration, DefaultProxyConfiguration>();
            
            // The flag-dependent command handlers are added before the generated registrations
            // below. If those add the same handler service types, the later entries are the ones
            // GetService returns.
            RegisterFeatureFlagCommandHandlers(services, configuration);

            // The generated registrations for the assembly, the command-handler group, the
            // evaluator mapper collection and the application-state effect handler group run last,
            // after all hand-written entries.
            services.Grunt_RegisterFrom_DratanorOakCoreAssembly();
            services.Grunt_RegisterGroup_CommandHandlers_From_DratanorOakCoreAssembly();
            services.Grunt_RegisterEvaluatorMapperCollection_From_DratanorOakCoreAssembly();
            services.Grunt_RegisterGroup_IApplicationStateEffectHandler_From_DratanorOakCoreAssembly();
        }
    }
}
