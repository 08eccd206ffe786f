/*
 * Wraps a template pointer and resolves it to a template view model the first time Template is
 * read. The work runs through Task.Run on the thread pool, and the resulting NotifyTask is cached
 * under a lock, so each pointer is resolved at most once. The runtime type of the resolved
 * template decides which view model is built.
 */
using System;
using System.Threading.Tasks;
using System.Runtime.CompilerServices;
using Dratanor.Library.MVVM;
using Dratanor.Oak.Core.Templates;

namespace Dratanor.Oak.UI.ViewModels
{
    public sealed class TemplatePointerVM : ViewModelBase
    {
        private readonly ITemplatePreviewGeneratorFactory _previewGeneratorFactory;
        private readonly ITemplateResolverContainer _resolverContainer;
        private readonly object _templateLock = new object();
        private ITemplatePointer _pointer;
        private NotifyTask<TemplateVM> _template;

        public TemplatePointerVM(ITemplatePointer pointer, ITemplateResolverContainer resolverContainer,
            ITemplatePreviewGeneratorFactory previewGeneratorFactory)
        {
            _pointer = pointer ?? throw new ArgumentNullException(nameof(pointer));
            _resolverContainer = resolverContainer ?? throw new ArgumentNullException(nameof(resolverContainer));
            _previewGeneratorFactory = previewGeneratorFactory ?? throw new ArgumentNullException(nameof(previewGeneratorFactory));
        }

        public NotifyTask<TemplateVM> Template
        {
            get
            {
                lock (_templateLock)
                {
                    if (_template == null)
                    {
                        // Task.Run keeps the resolver call and the view model construction off the
                        // thread that reads the property.
                        _template = NotifyTask.Create(Task.Run(() => CreateViewModel(_pointer)));
                    }
                }
                return _template;
            }
        }

        private async Task<TemplateVM> CreateViewModel(ITemplatePointer pointer)
        {

            ITemplate template = await _resolverContainer.GetTemplate(pointer);

            // Type patterns do not match null, so a null template falls through to default. Any
            // other unmatched type throws NotSupportedException naming that type or <null>.
            // Because this happens inside an async method, the exception faults the task rather
            // than the getter.
            switch (template)
            {
                case PageObjectResourceDataTemplate softwareTemplate:
                    ITemplatePreviewGenerator<PageObjectResourceDataTemplate> preview1Gen = _previewGeneratorFactory.Create<PageObjectResourceDataTemplate>();
                    return new PageObjectResourceDataTemplateVM(softwareTemplate, preview1Gen);


                case DebugTemplate debugTemplate:
                    return new DebugTemplateVM(debugTemplate);


                default:
                    throw new NotSupportedException($"Unsupported template type: [{(template?.GetType().ToString() ?? "<null>")}]");
            }
        }
    }
}
