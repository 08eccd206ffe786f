using Dratanor.Data.DataServices;
using Dratanor.Foundation;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Resources;
using Dratanor.Oak.Core.Resources.ResourceItems;
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.Cloning;

/// <summary>
/// Unique cloner for <see cref="Project"/> objects.
/// </summary>
public sealed class ProjectUniqueCloner : IUniqueCloner<Project>
{
    private readonly IUniqueCloner<ImmutableArray<IDataService>> _dataServiceArrayUniqueCloner;
    private readonly IUniqueCloner<Document> _documentUniqueCloner;
    private readonly IUniqueCloner<IModifier> _modifierUniqueCloner;
    private readonly IUniqueKeyGenerator<ProjectKey> _projectUniqueKeyGenerator;

    /// <summary>
    /// Initializes a new instance using the specified key generator and unique cloners for documents,
    /// data services, and modifiers.
    /// </summary>
    /// <param name="projectUniqueKeyGenerator">Generates unique keys for cloned projects.</param>
    /// <param name="documentUniqueCloner">Clones document instances within a project.</param>
    /// <param name="dataServiceArrayUniqueCloner">Clones arrays of data service objects within a project.</param>
    /// <param name="modifierUniqueCloner">Clones modifier instances within a project.</param>
    public ProjectUniqueCloner(IUniqueKeyGenerator<ProjectKey> projectUniqueKeyGenerator,
        IUniqueCloner<Document> documentUniqueCloner,
        IUniqueCloner<ImmutableArray<IDataService>> dataServiceArrayUniqueCloner,
        IUniqueCloner<IModifier> modifierUniqueCloner)
    {
        _projectUniqueKeyGenerator = projectUniqueKeyGenerator;
        _documentUniqueCloner = documentUniqueCloner;
        _dataServiceArrayUniqueCloner = dataServiceArrayUniqueCloner;
        _modifierUniqueCloner = modifierUniqueCloner;
    }

    /// <inheritdoc />
    public Project CloneWithKeyMap(Project original, KeyMap keyMap)
    {
        // An empty project key is never mapped by GenerateKeyMap, so here it finds no entry and
        // stays empty.
        var oldProjectKey = original.Key;
        if (keyMap.TryGet<ProjectKey>(oldProjectKey, out var newProjectKey))
        {
            original = original.WithKey(newProjectKey);
        }

        // The document is cloned before resources are read, and the loop below uses the key map
        // rather than the new document's contents.
        original = _documentUniqueCloner.CloneWithKeyMap(original.Document, keyMap)
            .Pipe(original.WithDocument);

        // Retarget PageObjectThemeResources so a cloned page repoints at the cloned
        // page's PageObjectKey.
        var resourceChanged = false;
        // Resources are rebuilt in their original order, and a new collection is made only when at
        // least one theme was retargeted; otherwise the original collection stays in use.
        var resourceBuilder = ImmutableArray.CreateBuilder<IResourceItem>();
        foreach (var resource in original.Resources.GetAll())
        {
            // Only themes that have valid source page settings and whose page key was mapped are
            // retargeted; others keep pointing at the original page.
            if (resource is PageObjectThemeResource theme
                && theme.HasValidSourcePageSettings
                && keyMap.TryGet(theme.PageObjectKey, out PageObjectKey newPageObjectKey))
            {
                resourceChanged = true;
                resourceBuilder.Add(theme.Retarget(newPageObjectKey));
            }
            else
            {
                resourceBuilder.Add(resource);
            }
        }
        if (resourceChanged)
        {
            original = original.WithResources(ResourceCollection.Create(resourceBuilder.ToImmutable()));
        }

        original = _dataServiceArrayUniqueCloner.CloneWithKeyMap(original.DataServices, keyMap)
            .Pipe(original.WithDataServices);

        // Clone modifier presets
        var modifierPresets = original.ModifierPresets;
        // As in the style stacks, Replace swaps the first matching preset while the loop walks the
        // original array, so presets that compare equal are not each guaranteed a cloned
        // replacement.
        foreach (var preset in modifierPresets)
        {
            var clonedPreset = _modifierUniqueCloner.CloneWithKeyMap(preset, keyMap);
            modifierPresets = modifierPresets.Replace(preset, clonedPreset);
        }
        original = original.WithModifierPresets(modifierPresets);

        return original;
    }

    /// <inheritdoc />
    public KeyMap GenerateKeyMap(Project original)
    {
        var builder = KeyMap.CreateBuilder();
        // An empty key is left unmapped so that a project that never had a key does not get one
        // from cloning.
        if (!original.Key.IsEmpty)
        {
            builder.Add(original.Key, _projectUniqueKeyGenerator.GetNext());
        }

        builder.Add(_documentUniqueCloner.GenerateKeyMap(original.Document));
        builder.Add(_dataServiceArrayUniqueCloner.GenerateKeyMap(original.DataServices));

        // Add modifier preset key maps
        foreach (var preset in original.ModifierPresets)
        {
            builder.Add(_modifierUniqueCloner.GenerateKeyMap(preset));
        }

        return builder.Create();
    }
}
