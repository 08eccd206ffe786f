/*
 * Builds a preview generator factory bound to the settings of the page that is active in the
 * window when Create is called. Create reads the active page key, looks the page up through the
 * project query service, and passes its settings together with all registered generators to a
 * TemplatePreviewGeneratorFactory that uses PageSettings as its environment.
 */
using Dratanor.Foundation;
using Dratanor.Oak.Core.DocumentModel;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Threading.Tasks;

namespace Dratanor.Oak.Core.Templates
{
    public sealed class ContextTemplatePreviewGeneratorFactory : IContextTemplatePreviewGeneratorFactory
    {
        private readonly IEnumerable<ITemplatePreviewGenerator> _generators;
        private readonly IProjectQueryService _projectQuery;
        private readonly IWindow _window;

        public ContextTemplatePreviewGeneratorFactory(IEnumerable<ITemplatePreviewGenerator> generators, IProjectQueryService projectQuery, IWindow window)
        {
            _generators = generators ?? throw new ArgumentNullException(nameof(generators));
            _projectQuery = projectQuery ?? throw new ArgumentNullException(nameof(projectQuery));
            _window = window ?? throw new ArgumentNullException(nameof(window));
        }

        public ITemplatePreviewGeneratorFactory Create()
        {
            // No active page throws InvalidOperationException, and so does a page the query
            // service cannot find in the next step.
            PageKey pageKey = _window.ActivePageKey.Unwrap(new InvalidOperationException("Requires a page key"));
            PageSettings pageSettings = _projectQuery.FindPage(pageKey).PipeMaybe(x => x.Settings).Unwrap(new InvalidOperationException("Could not locate page settings"));
            // Settings are captured per call, so a factory made earlier keeps the old page's
            // settings after the active page changes.
            return new TemplatePreviewGeneratorFactory<PageSettings>(_generators, pageSettings);
        }
    }
}
