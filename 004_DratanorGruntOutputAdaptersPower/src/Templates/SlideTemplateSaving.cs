/*
 * Saves the selected slides as named templates through a command, only when the crate's source is
 * a local folder.
 */
using Dratanor.Grunt.OutputAdapters.PowerPoint.Commands;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Templates;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Templates
{
    public sealed class SlideTemplateSaving : ITemplateSaving
    {
        private readonly IStatefulCommandHandlerContainer _commands;

        public SlideTemplateSaving(IStatefulCommandHandlerContainer commands)
        {
            _commands = commands;
        }

        public void Save(string name, ITemplateSourceCrate crate)
        {
            LocalFolderTemplateSource source = crate.Source as LocalFolderTemplateSource;
            // Any other source type, or a null source, makes Save return without doing anything.
            if (source == null)
                return;
            _commands.Bake(new SaveSelectedSlidesAsTemplatesCommand(name, source.Location)).Execute();
        }
    }
}
