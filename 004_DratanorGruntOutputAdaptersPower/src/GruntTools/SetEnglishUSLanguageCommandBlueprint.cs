/*
 * Supplies the label, icon and supertip for the "English (US)" proofing-language command.
 * CreateHandler builds a SetLanguageCommand with Language.English_US and passes it to
 * args.Commands.Bake. The class is not sealed and declares no keytip.
 */
using Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Ribbon;
using Dratanor.Library.Meta;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Office.Augmentation;
using Dratanor.PowerPoint.Augmentation;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.GruntTools
{
    public class SetEnglishUSLanguageCommandBlueprint :
        IPowerPointCommandHandlerBlueprint,
        IRibbonImageProvider
    {
        public string Name
        {
            get { return "English (US)"; }
        }

        public AbstractIcons Icon
        {
            get { return AbstractIcons.EditLanguageEnglishUs; }
        }

        public string Screentip
        {
            get { return Name; }
        }

        public string Supertip
        {
            get { return "Set proofing language to English (US)."; }
        }

        public IStatefulCommandHandler CreateHandler(StatefulCommandHandlerFactoryArgs args)
        {
            // English_US is one of two English values here; the UK blueprint passes English_UK to
            // the same command type.
            SetLanguageCommand command = new SetLanguageCommand(Language.English_US);
            return args.Commands.Bake(command);
        }
    }
    
}
