/*
 * Wraps a tag synchronizer around the single modifier-presets key. Load reads the array, and Save
 * writes it and then stamps the current version. ExternalChange keeps only the outside changes to
 * that key and reloads the presets for each one. Dispose disposes the wrapped synchronizer, so
 * this object owns it.
 */
using System;
using System.Collections.Immutable;
using System.Reactive.Linq;
using Dratanor.Oak.Core.Modification;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Binders
{
    /// <summary>
    /// Keeps the project's modifier presets in the presentation's tags, stamped with the version that
    /// wrote them.
    /// </summary>
    public sealed class ProjectTagSynchronizer : IProjectTagSynchronizer
    {
        private readonly Version _currentVersion;
        private readonly ITagSynchronizer _tagSynchronizer;

        public ProjectTagSynchronizer(ITagSynchronizer tagSynchronizer, Version currentVersion)
        {
            _tagSynchronizer = tagSynchronizer ?? throw new ArgumentNullException(nameof(tagSynchronizer));
            _currentVersion = currentVersion;
        }

        public IObservable<ImmutableArray<IModifier>> ExternalChange =>
            _tagSynchronizer.ExternalChange
                .Where(x => x == PowerPointTagKeys.ModifierPresets)
                .Select(_ => Load());

        public void Dispose() => _tagSynchronizer.Dispose();

        public ImmutableArray<IModifier> Load() => _tagSynchronizer.LoadArray<IModifier>(PowerPointTagKeys.ModifierPresets);

        public void Save(ImmutableArray<IModifier> modifierPresets)
        {
            _tagSynchronizer.Save(PowerPointTagKeys.ModifierPresets, modifierPresets);
            // Runs only after the presets are saved, so a save that throws leaves the previous
            // version stamp in place.
            _tagSynchronizer.Stamp(_currentVersion);
        }
    }
}
