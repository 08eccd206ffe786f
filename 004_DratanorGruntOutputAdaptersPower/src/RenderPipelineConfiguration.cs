using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Reactive.Disposables;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint
{
    /// <summary>
    /// Renders as SVG, which the graphics turn into EMF for PowerPoint versions that cannot show it;
    /// an override holds until its handle is disposed, and the latest one still held wins.
    /// </summary>
    public sealed class RenderPipelineConfiguration : IRenderPipelineConfiguration
    {
        private ImmutableList<Tuple<PowerPointGraphicsRendering>> _overrides = ImmutableList<Tuple<PowerPointGraphicsRendering>>.Empty;

        public PowerPointGraphicsRendering Renderer => _overrides.IsEmpty ? PowerPointGraphicsRendering.SVG : _overrides[_overrides.Count - 1].Item1;

        public IDisposable Override(PowerPointGraphicsRendering renderer)
        {
            // Each override is its own entry, so disposing one leaves the others in force.
            var entry = Tuple.Create(renderer);
            _overrides = _overrides.Add(entry);
            return Disposable.Create(() => _overrides = _overrides.Remove(entry, ReferenceEqualityComparer.Instance));
        }
    }
}
