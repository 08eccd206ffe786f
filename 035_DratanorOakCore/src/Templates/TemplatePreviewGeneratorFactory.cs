/*
 * Hands out preview generators for one template type, each bound to a fixed environment value. The
 * generator list is copied once at construction. Create picks the first generator that handles the
 * requested template type for this environment type and wraps it in RelayGenerator, which adds the
 * stored environment to every CreatePreview call.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Windows.Media.Imaging;

namespace Dratanor.Oak.Core.Templates
{
    public sealed class TemplatePreviewGeneratorFactory<TEnvironment> : ITemplatePreviewGeneratorFactory
    {
        private readonly TEnvironment _environment;
        private readonly ImmutableArray<ITemplatePreviewGenerator> _generators;

        public TemplatePreviewGeneratorFactory(IEnumerable<ITemplatePreviewGenerator> generators, TEnvironment environment)
        {
            // The copy into an immutable array means later changes to the source sequence do not
            // affect this factory; a null sequence throws ArgumentNullException here.
            _generators = generators.ToImmutableArray();
            _environment = environment;
        }

        public ITemplatePreviewGenerator<TTemplate> Create<TTemplate>()
        {
            var generators = _generators;
            // Generators are tried in the copied order and the first match wins; when none
            // matches, First throws InvalidOperationException.
            return new RelayGenerator<TTemplate>(generators.OfType<ITemplatePreviewGenerator<TTemplate, TEnvironment>>().First(), _environment);
        }

        private sealed class RelayGenerator<TTemplate> : ITemplatePreviewGenerator<TTemplate>
        {
            private readonly TEnvironment _environment;
            private readonly ITemplatePreviewGenerator<TTemplate, TEnvironment> _source;

            public RelayGenerator(ITemplatePreviewGenerator<TTemplate, TEnvironment> source, TEnvironment environment)
            {
                _source = source ?? throw new ArgumentNullException(nameof(source));
                _environment = environment;
            }

            public BitmapSource CreatePreview(TTemplate template, int? decodePixelWidth = default, int? decodePixelHeight = default)
            {
                // The stored environment is inserted between the template and the optional decode
                // sizes, which pass through unchanged.
                return _source.CreatePreview(template, _environment, decodePixelWidth, decodePixelHeight);
            }
        }
    }
}
