/*
 * Supplies the label, icon and supertip for the "Norwegian (Bokmål)" proofing-language command.
 * CreateHandler builds a SetLanguageCommand fixed to Language.Norwegian_Bokmal and passes it to
 * args.Commands.Bake. The other single-language blueprints differ only in texts, icon and Language
 * value.
 */
using Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Ribbon;
using Dratanor.Library.Meta;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Office.Augmentation;
using Dratanor.PowerPoint.Augmentation;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.GruntTools
{
    public class SetBokmalLanguageCommandBlueprint :
       IPowerPointCommandHandlerBlueprint,
       IRibbonImageProvider
    {
        public string Name
        {
            // The label contains a non-ASCII character, so the source file's encoding must
            // preserve it.
            get { return "Norwegian (Bokmål)"; }
        }

        public AbstractIcons Icon
        {
            get { return AbstractIcons.EditLanguageNorwegian; }
        }

        public string Screentip
        {
            get { return Name; }
        }

        public string Supertip
        {
            get { return "Set proofing language to Norwegian (Bokmål)."; }
        }

        public IStatefulCommandHandler CreateHandler(StatefulCommandHandlerFactoryArgs args)
        {
            // The language is fixed when the command is constructed, and a new command is made on
            // every call.
            SetLanguageCommand command = new SetLanguageCommand(Language.Norwegian_Bokmal);
            return args.Commands.Bake(command);
        }
    }
    
}
