using System;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Templates;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Positioning;
using Dratanor.Oak.Core.Templates;
using Dratanor.Oak.UI.Commands;
using Dratanor.Oak.UI.ViewModels;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Commands
{
    /// <summary>
    /// "Save as Grunt template" on a slide: opens the save-as-template dialog over the template
    /// repository's writable collections, whose saving (SlideTemplateSaving) saves the selected
    /// slides into the chosen local folder through SaveSelectedSlidesAsTemplatesCommand.
    /// </summary>
    public sealed class ShowSaveSlideAsTemplatesCommandHandler : ICommandHandler<ShowSaveSlideAsTemplatesCommand, ICommandContext>
    {
        private readonly ITemplateRepository _templateRepository;
        private readonly IUIHandler _uiHandler;

        public ShowSaveSlideAsTemplatesCommandHandler(ITemplateRepository templateRepository, IUIHandler uIHandler)
        {
            _templateRepository = templateRepository ?? throw new ArgumentNullException(nameof(templateRepository));
            _uiHandler = uIHandler ?? throw new ArgumentNullException(nameof(uIHandler));
        }

        public void Execute(ShowSaveSlideAsTemplatesCommand command, ICommandContext ctx)
        {
            _uiHandler.Execute(new PopupWindowUiOperation(() => new SaveAsTemplateVM(new SlideTemplateSaving(ctx.Commands), _templateRepository)));
        }
    }
}
