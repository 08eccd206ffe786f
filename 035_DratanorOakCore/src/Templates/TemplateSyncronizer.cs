using System.Collections.Immutable;
using System.IO;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using Dratanor.Data.DataServices;
using Dratanor.Logging;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.IO;
using Dratanor.Oak.Core.Modules;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Resources.ResourceItems;
using Dratanor.Oak.Core.Services;
using Dratanor.Serialization;

namespace Dratanor.Oak.Core.Templates;

/// <summary>
/// The template state of the window's pages. Check asks the cloud for the current version of every template that a
/// page or a page object of the project is connected to; a page or page object has a newer version available while the
/// cloud's version differs from the one its connection names. Updating a page object puts the template's current
/// version in its place (its key and position stay, and with KeepData its data too) and connects it to that version;
/// updating a page updates its connected page objects and checks its templates again (the slide a page was made from
/// is PowerPoint's and is not put in again). A template's content is read as the template files are (XML resource
/// data).
/// </summary>
public sealed class TemplateSyncronizer : ITemplateSyncronizer, IDisposable
{
    private readonly ICloudClient _cloudClient;
    private readonly IProjectPipeline _pipeline;
    private readonly IResultInspector _resultInspector;
    private readonly ISerializationService _serializationService;
    private readonly BehaviorSubject<ImmutableDictionary<(string, string), string>> _versions = new(ImmutableDictionary<(string, string), string>.Empty);
    private readonly BehaviorSubject<ITemplateEditContext?> _editContext = new(null);

    public TemplateSyncronizer(ICloudClient cloudClient, IProjectPipeline pipeline, IResultInspector resultInspector, ISerializationService serializationService)
    {
        _cloudClient = cloudClient ?? throw new ArgumentNullException(nameof(cloudClient));
        _pipeline = pipeline ?? throw new ArgumentNullException(nameof(pipeline));
        _resultInspector = resultInspector ?? throw new ArgumentNullException(nameof(resultInspector));
        _serializationService = serializationService ?? throw new ArgumentNullException(nameof(serializationService));
    }

    public IObservable<ITemplateEditContext> EditContextObservable => _editContext.Where(x => x is not null)!;

    private static (string, string) TemplateOf(TemplateConnection connection) => (connection.CollectionId, connection.TemplateId);

    private static IEnumerable<TemplateConnection> Connections(Page page) =>
        page.Objects.OfType<ITemplatablePageObject>().Select(x => x.TemplateConnection)
            .Prepend(page.Settings.TemplateConnection)
            .OfType<TemplateConnection>();

    private TemplateSynchronizationState StateOf(TemplateConnection connection, ImmutableDictionary<(string, string), string> versions) =>
        new(versions.TryGetValue(TemplateOf(connection), out var version) && version != connection.Version);

    private TemplatePageSynchronizationState StateOf(Page? page, ImmutableDictionary<(string, string), string> versions)
    {
        if (page is null)
            return TemplatePageSynchronizationState.Empty;
        var objects = page.Objects.OfType<ITemplatablePageObject>().Where(x => x.TemplateConnection is not null)
            .ToImmutableDictionary(x => x.Key, x => StateOf(x.TemplateConnection!, versions));
        return new TemplatePageSynchronizationState(
            page.Settings.TemplateConnection is { } connection ? StateOf(connection, versions) : null, objects);
    }

    /// <summary>
    /// Asks in the background; a template the cloud cannot answer for keeps the state it had.
    /// </summary>
    public void Check() => _ = CheckAsync(_resultInspector.GetProject().Document.Pages.SelectMany(Connections));

    private async Task CheckAsync(IEnumerable<TemplateConnection> connections)
    {
        foreach (var template in connections.Select(TemplateOf).Distinct().ToList())
        {
            try
            {
                var version = await _cloudClient.GetTemplateVersionAsync(template.Item1, template.Item2).ConfigureAwait(false);
                _versions.OnNext(_versions.Value.SetItem(template, version));
            }
            catch (Exception e)
            {
                Logger.Log(e);
            }
        }
    }

    public IObservable<TemplatePageSynchronizationState> ObservePage(PageKey pageKey) =>
        _resultInspector.ObservePage(pageKey).CombineLatest(_versions, StateOf);

    public IObservable<TemplateSynchronizationState> ObservePageObject(PageKey pageKey, PageObjectKey pageObjectKey) =>
        ObservePage(pageKey)
            .Select(x => x.Objects.TryGetValue(pageObjectKey, out var state) ? state : new TemplateSynchronizationState(false))
            .DistinctUntilChanged();

    public void SetEditMode(TemplateEditData templateEditData) =>
        _editContext.OnNext(new EditContext(templateEditData ?? throw new ArgumentNullException(nameof(templateEditData))));

    public async Task UpdatePage(PageKey? activePageKey)
    {
        if (activePageKey is not { } pageKey || _pipeline.LastInput.FindPage(pageKey) is not { HasValue: true } page)
            return;

        foreach (var pageObject in page.Value.Objects.OfType<ITemplatablePageObject>().Where(x => x.TemplateConnection is not null).ToList())
            await UpdatePageObject(pageKey, pageObject.Key);
        await CheckAsync(Connections(page.Value));
    }

    public async Task UpdatePageObject(PageKey? activePageKey, PageObjectKey pageObjectKey)
    {
        if (_pipeline.LastInput.FindPageObject<ITemplatablePageObject>(pageObjectKey) is not { HasValue: true } found
            || found.Value.Result.TemplateConnection is not { } connection)
            return;

        var version = await _cloudClient.GetTemplateVersionAsync(connection.CollectionId, connection.TemplateId);
        var blob = await _cloudClient.DownloadTemplateAsync(connection.CollectionId, connection.TemplateId);
        using var stream = new MemoryStream();
        await _cloudClient.DownloadFromSasUrlAsync(blob.SasUrl, stream);
        stream.Position = 0;
        if (_serializationService.Deserialize<ResourceDataPackage>(new XmlSerializationIOFactory(), stream).ResourceData is not PageObjectResourceData template)
            throw new InvalidOperationException($"The template [{connection.TemplateId}] holds no page object.");

        var current = found.Value.Result;
        var project = _pipeline.LastInput;
        var updated = template.PageObject.WithKey(current.Key).WithPosition(current.Position);
        if (updated is IDataDrivenPageObject dataDriven)
        {
            if (connection.KeepData && current is IDataDrivenPageObject currentData)
                updated = dataDriven.WithDataSourceKey(currentData.DataSourceKey);
            else if (template.DataService.HasValue)
            {
                var dataService = template.DataService.Value.WithKey(DataServiceKey.CreateUnique());
                project = project.WithDataServices(project.DataServices.Add(dataService));
                updated = dataDriven.WithDataSourceKey(dataService.Key);
            }
        }

        if (updated is ITemplatablePageObject templatable)
            updated = templatable.WithTemplateConnection(connection with { Version = version });
        project = project.WithResources(project.Resources.AddResources(PageObjectThemeResource.RetargetAll(template.Resources, current.Key)));
        _pipeline.Push(project.VisitPageObject(x => x.Key == current.Key ? updated : x));
        _versions.OnNext(_versions.Value.SetItem(TemplateOf(connection), version));
    }

    public void Dispose()
    {
        _versions.Dispose();
        _editContext.Dispose();
    }

    /// <summary>
    /// A template opened for editing. Publishing it needs the edited slide's content and thumbnail, which no caller
    /// hands here.
    /// </summary>
    private sealed class EditContext(TemplateEditData data) : ITemplateEditContext
    {
        public string DisplayName => data.DisplayName;

        public Task Publish() => throw new NotSupportedException("Publishing an edited template takes its content, which the edit data does not hold.");
    }
}
