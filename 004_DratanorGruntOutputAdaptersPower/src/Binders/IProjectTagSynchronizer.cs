/*
 * Loads and saves a project's modifier presets as an immutable array, and publishes preset arrays
 * that were changed externally.
 */
using System;
using System.Collections.Immutable;
using Dratanor.Oak.Core.Modification;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Binders
{
    public interface IProjectTagSynchronizer : IDisposable
    {
        IObservable<ImmutableArray<IModifier>> ExternalChange { get; }
        ImmutableArray<IModifier> Load();
        void Save(ImmutableArray<IModifier> modifierPresets);
    }
}
