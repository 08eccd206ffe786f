/*
 * Builds PageObjectResourceData, either from given parts or by finding a page object in a project
 * and collecting its data service and resources through IProjectInspection. Create and
 * CreateTemplate share one private path. They differ only in whether, when the project holds no
 * valid stored theme resource for the page object, one is captured from the owning page's
 * settings.
 */
using System;
using System.Collections.Immutable;
using System.Linq;
using Dratanor.Data.DataServices;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Resources;
using Dratanor.Oak.Core.Resources.ResourceItems;

namespace Dratanor.Oak.Core.IO;

public sealed class PageObjectResourceDataFactory : IPageObjectResourceDataFactory
{
    private readonly IProjectInspection projectInspection;

    public PageObjectResourceDataFactory(IProjectInspection projectInspection)
    {
        this.projectInspection = projectInspection;
    }

    public PageObjectResourceData Create(
        IPageObject                        pageObject,
        Maybe<IDataService>                dataService,
        ImmutableArray<IResourceItem> resources)
    {
        return new PageObjectResourceData(pageObject, dataService, resources);
    }

    public PageObjectResourceData Create(Project project, PageObjectKey pageObjectKey)
    {
        return Create(project, pageObjectKey, captureSourceTheme: false);
    }

    public PageObjectResourceData CreateTemplate(Project project, PageObjectKey pageObjectKey)
    {
        return Create(project, pageObjectKey, captureSourceTheme: true);
    }

    private PageObjectResourceData Create(Project project, PageObjectKey pageObjectKey, bool captureSourceTheme)
    {
        // A key missing from the project throws InvalidOperationException rather than returning
        // null.
        var pageObject = this.projectInspection.FindPageObject(project, pageObjectKey) ??
                         throw new InvalidOperationException("The project does not contain the page object");

        var dataService = Maybe<IDataService>.Empty;
        // Only data-driven page objects get a data service; a source key with no matching service
        // leaves it absent instead of failing.
        if (pageObject is IDataDrivenPageObject dataPageObject)
        {
            var foundService = this.projectInspection.FindDataService(project, dataPageObject.DataSourceKey);
            dataService = foundService != null ? new Maybe<IDataService>(foundService) : Maybe<IDataService>.Empty;
        }

        // ChartObject is matched first, so a chart that also implemented IAgendaPageObject would
        // get plot definition resources only.
        var definitionResources = pageObject switch
        {
            ChartObject chartObject => this.projectInspection.FindPlotDefinitionResources(project, chartObject),
            IAgendaPageObject       => this.projectInspection.FindAgendaResources(project, pageObjectKey),
            _                       => Enumerable.Empty<IResourceItem>(),
        };

        var modifierResources = pageObject is IModifiablePageObject modifiablePageObject
            ? this.projectInspection.FindModifierResources(project, modifiablePageObject)
            : Enumerable.Empty<IResourceItem>();

        var inlineThemeResource = project.Resources
                                         .FindItem<PageObjectThemeResource>(PageObjectThemeResource.CreateResourceKey(pageObjectKey))
                                         .GetValueOrDefault();
        // Theme choice in order: a stored theme resource with valid settings, otherwise a new one
        // from the owning page's settings when capturing, otherwise none. The capture branch
        // throws if the page is not found. Plain Create therefore never creates a theme resource.
        var resourceItems = inlineThemeResource is not null && inlineThemeResource.HasValidSourcePageSettings
            ? new[] { inlineThemeResource }
            : captureSourceTheme
                ? new[]
                {
                    new PageObjectThemeResource(
                        PageObjectThemeResource.CreateResourceKey(pageObjectKey),
                        pageObjectKey,
                        this.projectInspection.FindPage(project, pageObjectKey)?.Settings ?? throw new InvalidOperationException("The project does not contain the page that owns the page object"))
                }
                : Enumerable.Empty<PageObjectThemeResource>();

        // The order is definition, then modifier, then theme resources. Distinct drops an item
        // found by more than one lookup, keeping its first position.
        var resources = definitionResources.Concat(modifierResources)
                                           .Concat(resourceItems)
                                           .Distinct()
                                           .ToImmutableArray();

        return new PageObjectResourceData(pageObject, dataService, resources);
    }
}
